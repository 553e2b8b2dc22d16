/*
 * A small tile for one finger slot: the picture shows whether a template is stored and the tooltip
 * describes it. SetFinger stores the data and ResetRoutine redraws everything from Finger, so the
 * display always follows the last SetFinger. Clicking the picture raises OnActivated and shows the
 * two buttons, and Deactivate hides them again. The capture button does no capturing; it only
 * raises OnEnrollRequest, and the host is expected to call SetFinger with the result.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ExtensionLib {
    internal class FPControl : UserControl {
        private ToolTip _tooltip;
        internal zk.run.FPData Finger { get; private set; }

        internal event EventHandler OnEnrollRequest;
        internal event EventHandler OnRemoved;
        internal event EventHandler OnActivated;

        internal FPControl() : base() {
            InitializeComponent();
            _tooltip = new ToolTip();
            _tooltip.AutoPopDelay = 5000;
        }

        private void updateToolTip() {
            // The tooltip text is empty when no finger is stored; otherwise it shows reader model,
            // vendor and serial, the capture time and the template length in bytes.
            _tooltip.SetToolTip(fingerPicture, Finger == null ? String.Empty : String.Format(Properties.Resources.FingerInfoFmt, Finger.ReaderModel, Finger.ReaderVendor, Finger.ReaderSerial, Finger.CaptureTime, Finger.FingerData.Length));
        }

        internal void SetFinger(zk.run.FPData data) {
            Finger = data;
            ResetRoutine();
        }

        internal void ResetRoutine() {
            removeButton.Enabled = Finger != null;
            captureButton.BackgroundImage = Finger == null ? Properties.Resources.fp_add : Properties.Resources.fp_reenroll;
            fingerPicture.Image = Finger == null ? Properties.Resources.fp_absent : Properties.Resources.fp_exists;
            updateToolTip();
        }

        /// <summary>
        /// This hides only the buttons; Finger and the images stay as they are.
        /// </summary>
        internal void Deactivate() {
            captureButton.Visible = false;
            removeButton.Visible = false;
        }

        private void onCaptureButton(object sender, EventArgs e) {
            OnEnrollRequest?.Invoke(this, e);
        }

        private void onRemoveButton(object sender, EventArgs e) {
            // Finger is cleared and redrawn before OnRemoved fires, so its handlers already see
            // Finger as null.
            SetFinger(null);
            OnRemoved?.Invoke(this, e);
        }

        /// <summary>
        /// Handlers run before this tile's buttons appear, so a handler can deactivate the other
        /// tiles first.
        /// </summary>
        private void onFingerPictureClick(object sender, EventArgs e) {
            OnActivated?.Invoke(this, new EventArgs());
            captureButton.Visible = true;
            removeButton.Visible = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.fingerPicture = new System.Windows.Forms.PictureBox();
            this.captureButton = new AM.GUI.Theme.ColorizedButton();
            this.removeButton = new AM.GUI.Theme.ColorizedButton();
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = global::ExtensionLib.Properties.Resources.fp_absent;
            this.fingerPicture.Location = new System.Drawing.Point(1, 1);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new System.Drawing.Size(48, 46);
            this.fingerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 0;
            this.fingerPicture.TabStop = false;
            this.fingerPicture.Click += new System.EventHandler(this.onFingerPictureClick);
            // 
            // captureButton
            // 
            this.captureButton.BackgroundImage = global::ExtensionLib.Properties.Resources.fp_add;
            this.captureButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.captureButton.Location = new System.Drawing.Point(0, 49);
            this.captureButton.Name = "captureButton";
            this.captureButton.Size = new System.Drawing.Size(24, 24);
            this.captureButton.TabIndex = 1;
            this.captureButton.Visible = false;
            this.captureButton.UseVisualStyleBackColor = true;
            this.captureButton.Click += new System.EventHandler(this.onCaptureButton);
            // 
            // removeButton
            // 
            this.removeButton.BackgroundImage = global::ExtensionLib.Properties.Resources.fp_remove;
            this.removeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.removeButton.Location = new System.Drawing.Point(25, 49);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(24, 24);
            this.removeButton.TabIndex = 2;
            this.removeButton.Visible = false;
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.onRemoveButton);
            // 
            // FPControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.captureButton);
            this.Controls.Add(this.fingerPicture);
            this.DoubleBuffered = true;
            this.Name = "FPControl";
            this.Size = new System.Drawing.Size(50, 73);
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private PictureBox fingerPicture;
        private AM.GUI.Theme.ColorizedButton captureButton;
        private AM.GUI.Theme.ColorizedButton removeButton;
    }
}
