/*
 * Shows an icon beside a themed button. Both take their image and text from a linked menu item,
 * and a button click is raised again as OnExtButtonPressed, with this control as the sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI {
    internal class ExtensionButtonControl : UserControl {
        internal event EventHandler OnExtButtonPressed;
        /// <summary>
        /// Stays null when the parameterless constructor is used; the other constructor never
        /// allows null.
        /// </summary>
        internal readonly PersonExtentionMenuItem LinkedMenuItem;
        private IContainer components;
        private TableLayoutPanel extenstionLayout;
        private PictureBox extPicture;
        private Button extButton;

        internal ExtensionButtonControl() {
            InitializeComponent();
            LinkedMenuItem = null;
        }

        internal ExtensionButtonControl(PersonExtentionMenuItem linkedMenuItem) {
            if (linkedMenuItem == null) {
                throw new ArgumentNullException("Ext item can not be null");
            }
            LinkedMenuItem = linkedMenuItem;
            InitializeComponent();
            extButton.Text = LinkedMenuItem.Text;
            extPicture.BackgroundImage = LinkedMenuItem.Image;
        }

        private void onExtButton(object sender, EventArgs e) {
            // Copied to a local first, so that an unsubscribe between the null check and the call
            // cannot leave a null handler.
            var handler = OnExtButtonPressed;
            if (handler != null) {
                handler.Invoke(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-column row: a fixed 28-pixel icon column, and the button filling the
        /// remaining width.
        /// </summary>
        private void InitializeComponent() {
            this.extenstionLayout = new TableLayoutPanel();
            this.extPicture = new PictureBox();
            this.extButton = new AM.GUI.Theme.ColorizedButton();
            this.extenstionLayout.SuspendLayout();
            ((ISupportInitialize)(this.extPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // extenstionLayout
            // 
            this.extenstionLayout.ColumnCount = 2;
            this.extenstionLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 28F));
            this.extenstionLayout.ColumnStyles.Add(new ColumnStyle());
            this.extenstionLayout.Controls.Add(this.extPicture, 0, 0);
            this.extenstionLayout.Controls.Add(this.extButton, 1, 0);
            this.extenstionLayout.Dock = DockStyle.Fill;
            this.extenstionLayout.Location = new Point(0, 0);
            this.extenstionLayout.Name = "extenstionLayout";
            this.extenstionLayout.RowCount = 1;
            this.extenstionLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.extenstionLayout.Size = new Size(256, 28);
            this.extenstionLayout.TabIndex = 0;
            // 
            // extPicture
            // 
            this.extPicture.BackgroundImageLayout = ImageLayout.Stretch;
            this.extPicture.Dock = DockStyle.Fill;
            this.extPicture.Location = new Point(1, 1);
            this.extPicture.Margin = new Padding(1);
            this.extPicture.Name = "extPicture";
            this.extPicture.Size = new Size(26, 26);
            this.extPicture.TabIndex = 0;
            this.extPicture.TabStop = false;
            // 
            // extButton
            // 
            this.extButton.Dock = DockStyle.Fill;
            this.extButton.Location = new Point(29, 1);
            this.extButton.Margin = new Padding(1);
            this.extButton.Name = "extButton";
            this.extButton.Size = new Size(226, 26);
            this.extButton.TabIndex = 1;
            this.extButton.Text = "*ext*";
            this.extButton.UseVisualStyleBackColor = true;
            this.extButton.Click += new EventHandler(this.onExtButton);
            // 
            // ExtensionButtonControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.extenstionLayout);
            this.Margin = new Padding(0);
            this.Name = "ExtensionButtonControl";
            this.Size = new Size(256, 28);
            this.extenstionLayout.ResumeLayout(false);
            ((ISupportInitialize)(this.extPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
