using System;
using System.Drawing;
using System.Windows.Forms;

using ExtentionLib.Properties;

namespace ExtentionLib
{
  internal partial class FPControl
  {
    private System.ComponentModel.IContainer components = null;
    private PictureBox fingerPicture;
    private ColorizedButton captureButton;
    private ColorizedButton removeButton;

    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.fingerPicture = new PictureBox();
      this.captureButton = new ColorizedButton();
      this.removeButton = new ColorizedButton();
      ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).BeginInit();
      this.SuspendLayout();
      // 
      // fingerPicture
      // 
      this.fingerPicture.Image = Resources.fp_absent;
      this.fingerPicture.Location = new Point(1, 1);
      this.fingerPicture.Name = "fingerPicture";
      this.fingerPicture.Size = new Size(48, 46);
      this.fingerPicture.SizeMode = PictureBoxSizeMode.Zoom;
      this.fingerPicture.TabIndex = 0;
      this.fingerPicture.TabStop = false;
      this.fingerPicture.Click += new EventHandler(this.onFingerPictureClick);
      // 
      // captureButton
      // 
      this.captureButton.BackgroundImage = Resources.fp_add;
      this.captureButton.BackgroundImageLayout = ImageLayout.Center;
      this.captureButton.Location = new Point(0, 49);
      this.captureButton.Name = "captureButton";
      this.captureButton.Size = new Size(24, 24);
      this.captureButton.TabIndex = 1;
      this.captureButton.Visible = false;
      this.captureButton.UseVisualStyleBackColor = true;
      this.captureButton.Click += new EventHandler(this.onCaptureButton);
      // 
      // removeButton
      // 
      this.removeButton.BackgroundImage = Resources.fp_remove;
      this.removeButton.BackgroundImageLayout = ImageLayout.Center;
      this.removeButton.Location = new Point(25, 49);
      this.removeButton.Name = "removeButton";
      this.removeButton.Size = new Size(24, 24);
      this.removeButton.TabIndex = 2;
      this.removeButton.Visible = false;
      this.removeButton.UseVisualStyleBackColor = true;
      this.removeButton.Click += new EventHandler(this.onRemoveButton);
      // 
      // FPControl
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.removeButton);
      this.Controls.Add(this.captureButton);
      this.Controls.Add(this.fingerPicture);
      this.DoubleBuffered = true;
      this.Name = "FPControl";
      this.Size = new Size(50, 73);
      ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
