namespace QuadeDor.GUI
{
    partial class IdentifierModifyForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._extensionControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // IdentifierModifyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = applyGUIParamsAndGetSize();
            this.Controls.Add(this._extensionControl);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(374, 250);
            this.Name = "IdentifierModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this._extensionControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
