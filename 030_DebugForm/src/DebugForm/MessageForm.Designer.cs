namespace DebugForm
{
    partial class MessageForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.messagePropGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // messagePropGrid
            // 
            this.messagePropGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messagePropGrid.HelpVisible = false;
            this.messagePropGrid.Location = new System.Drawing.Point(0, 0);
            this.messagePropGrid.Name = "messagePropGrid";
            this.messagePropGrid.Size = new System.Drawing.Size(341, 383);
            this.messagePropGrid.TabIndex = 0;
            this.messagePropGrid.ViewBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            // 
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.ClientSize = new System.Drawing.Size(341, 383);
            this.Controls.Add(this.messagePropGrid);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "MessageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::DebugForm.Properties.Resources.MFormCaption;
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PropertyGrid messagePropGrid;
    }
}
