namespace ExtensionLib
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  public partial class MainExtensionForm : Form
  {
    private IContainer components = null;
    private Label infoLabel;
    private Button addFingerButton;
    private Button removeFingersButton;
    private Button okButton;
    private Button cancelButton;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(MainExtensionForm));
      infoLabel = new Label();
      addFingerButton = new Button();
      removeFingersButton = new Button();
      okButton = new Button();
      cancelButton = new Button();
      SuspendLayout();
      // 
      // infoLabel
      // 
      infoLabel.Location = new Point(0, 5);
      infoLabel.Name = "infoLabel";
      infoLabel.Size = new Size(196, 57);
      infoLabel.TabIndex = 0;
      infoLabel.Text = Properties.Resources.GUI_FF_INIT_SESSION;
      infoLabel.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // addFingerButton
      // 
      addFingerButton.Enabled = false;
      addFingerButton.Image = Properties.Resources.add_picture;
      addFingerButton.ImageAlign = ContentAlignment.TopCenter;
      addFingerButton.Location = new Point(12, 67);
      addFingerButton.Name = "addFingerButton";
      addFingerButton.Size = new Size(171, 68);
      addFingerButton.TabIndex = 1;
      addFingerButton.Text = Properties.Resources.GUI_MEF_ADD_FINGER;
      addFingerButton.TextAlign = ContentAlignment.BottomCenter;
      addFingerButton.UseVisualStyleBackColor = true;
      addFingerButton.Click += onAddFingerButton;
      // 
      // removeFingersButton
      // 
      removeFingersButton.Enabled = false;
      removeFingersButton.Image = Properties.Resources.remove_picture;
      removeFingersButton.ImageAlign = ContentAlignment.TopCenter;
      removeFingersButton.Location = new Point(12, 145);
      removeFingersButton.Name = "removeFingersButton";
      removeFingersButton.Size = new Size(171, 68);
      removeFingersButton.TabIndex = 2;
      removeFingersButton.Text = Properties.Resources.GUI_MEF_REMOVE_FINGERS;
      removeFingersButton.TextAlign = ContentAlignment.BottomCenter;
      removeFingersButton.UseVisualStyleBackColor = true;
      removeFingersButton.Click += onRemoveFingersButton;
      // 
      // okButton
      // 
      okButton.Enabled = false;
      okButton.Location = new Point(12, 223);
      okButton.Name = "okButton";
      okButton.Size = new Size(82, 24);
      okButton.TabIndex = 4;
      okButton.Text = Properties.Resources.GUI_OK;
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += new EventHandler(onOkButton);
      // 
      // cancelButton
      // 
      cancelButton.Location = new Point(100, 223);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new Size(82, 24);
      cancelButton.TabIndex = 3;
      cancelButton.Text = Properties.Resources.GUI_CANCEL;
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += new EventHandler(onCancelButton);
      // 
      // MainExtentionForm
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.AliceBlue;
      ClientSize = new Size(196, 258);
      Controls.Add(okButton);
      Controls.Add(cancelButton);
      Controls.Add(removeFingersButton);
      Controls.Add(addFingerButton);
      Controls.Add(infoLabel);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      Icon = (Icon)resources.GetObject("$this.Icon");
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "MainExtentionForm";
      StartPosition = FormStartPosition.CenterParent;
      Text = Properties.Resources.GUI_MEF_CAPTION;
      Load += new EventHandler(onMainExtentionFormLoad);
      ResumeLayout(false);
    }
  }
}
