namespace QuadeDor.GUI
{
    partial class WaitingForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._waitPicture = new System.Windows.Forms.PictureBox();
            this._infoLabel = new System.Windows.Forms.Label();
            this._backgroundLabel = new System.Windows.Forms.Label();
            this._closeTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._waitPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // _waitPicture
            // 
            this._waitPicture.BackColor = System.Drawing.Color.White;
            this._waitPicture.Image = global::QuadeDor.account_manager_run.Properties.Resources.waiting;
            this._waitPicture.Location = new System.Drawing.Point(4, 5);
            this._waitPicture.Name = "_waitPicture";
            this._waitPicture.Size = new System.Drawing.Size(30, 30);
            this._waitPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._waitPicture.TabIndex = 0;
            this._waitPicture.TabStop = false;
            // 
            // _infoLabel
            // 
            this._infoLabel.Location = new System.Drawing.Point(39, 1);
            this._infoLabel.Name = "_infoLabel";
            this._infoLabel.Size = new System.Drawing.Size(201, 38);
            this._infoLabel.TabIndex = 1;
            this._infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _backgroundLabel
            // 
            this._backgroundLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._backgroundLabel.Location = new System.Drawing.Point(0, 0);
            this._backgroundLabel.Name = "_backgroundLabel";
            this._backgroundLabel.Size = new System.Drawing.Size(243, 40);
            this._backgroundLabel.TabIndex = 2;
            // 
            // _closeTimer
            // 
            this._closeTimer.Interval = 240000;
            this._closeTimer.Tick += new System.EventHandler(this.onCloseTimer);
            // 
            // WaitingForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(243, 40);
            this.Controls.Add(this._infoLabel);
            this.Controls.Add(this._waitPicture);
            this.Controls.Add(this._backgroundLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WaitingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WaitingForm";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this._waitPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox _waitPicture;
        private System.Windows.Forms.Label _infoLabel;
        private System.Windows.Forms.Label _backgroundLabel;
        private System.Windows.Forms.Timer _closeTimer;
    }
}
