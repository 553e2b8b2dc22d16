using System.Windows.Forms;

namespace QuadeDor.GUI
{
	partial class DroppedPinCodeControl
	{
		private System.ComponentModel.IContainer components = null;

		private TableLayoutPanel pinLayout;
		private TextBox pinText;
		private RichTextBox errorRichText;
		private Button generatePinButton;
		private PictureBox resultPicture;
		private Label infoLabel;
		private Button cleanButton;

		private void InitializeComponent()
		{
			this.pinLayout = new System.Windows.Forms.TableLayoutPanel();
			this.pinText = new System.Windows.Forms.TextBox();
			this.errorRichText = new System.Windows.Forms.RichTextBox();
			this.generatePinButton = new System.Windows.Forms.Button();
			this.resultPicture = new System.Windows.Forms.PictureBox();
			this.infoLabel = new System.Windows.Forms.Label();
			this.cleanButton = new System.Windows.Forms.Button();
			this.pinLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.resultPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// pinLayout
			// 
			this.pinLayout.ColumnCount = 5;
			this.pinLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.pinLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.pinLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.pinLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.pinLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.pinLayout.Controls.Add(this.pinText, 0, 0);
			this.pinLayout.Controls.Add(this.errorRichText, 2, 1);
			this.pinLayout.Controls.Add(this.generatePinButton, 3, 0);
			this.pinLayout.Controls.Add(this.resultPicture, 0, 1);
			this.pinLayout.Controls.Add(this.infoLabel, 1, 1);
			this.pinLayout.Controls.Add(this.cleanButton, 4, 0);
			this.pinLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pinLayout.Location = new System.Drawing.Point(0, 0);
			this.pinLayout.Margin = new System.Windows.Forms.Padding(0);
			this.pinLayout.Name = "pinLayout";
			this.pinLayout.RowCount = 2;
			this.pinLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.pinLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.pinLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.pinLayout.Size = new System.Drawing.Size(160, 40);
			this.pinLayout.TabIndex = 0;
			// 
			// pinText
			// 
			this.pinLayout.SetColumnSpan(this.pinText, 3);
			this.pinText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pinText.Location = new System.Drawing.Point(0, 0);
			this.pinText.Margin = new System.Windows.Forms.Padding(0);
			this.pinText.Name = "pinText";
			this.pinText.Size = new System.Drawing.Size(120, 20);
			this.pinText.TabIndex = 0;
			this.pinText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.pinText.TextChanged += new System.EventHandler(onPinTextTextChanged);
			// 
			// errorRichText
			// 
			this.errorRichText.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.errorRichText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pinLayout.SetColumnSpan(this.errorRichText, 3);
			this.errorRichText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.errorRichText.Location = new System.Drawing.Point(90, 24);
			this.errorRichText.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
			this.errorRichText.Multiline = false;
			this.errorRichText.Name = "errorRichText";
			this.errorRichText.ReadOnly = true;
			this.errorRichText.Size = new System.Drawing.Size(70, 12);
			this.errorRichText.TabIndex = 1;
			this.errorRichText.Text = "";
			// 
			// generatePinButton
			// 
			this.generatePinButton.BackgroundImage = account_manager_run.Properties.Resources.misc_switch;
			this.generatePinButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.generatePinButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.generatePinButton.Enabled = false;
			this.generatePinButton.Location = new System.Drawing.Point(120, 0);
			this.generatePinButton.Margin = new System.Windows.Forms.Padding(0);
			this.generatePinButton.Name = "generatePinButton";
			this.generatePinButton.Size = new System.Drawing.Size(20, 20);
			this.generatePinButton.TabIndex = 2;
			this.generatePinButton.UseVisualStyleBackColor = true;
			this.generatePinButton.Click += new System.EventHandler(onGeneratePin);
			// 
			// resultPicture
			// 
			this.resultPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.resultPicture.Location = new System.Drawing.Point(0, 20);
			this.resultPicture.Margin = new System.Windows.Forms.Padding(0);
			this.resultPicture.Name = "resultPicture";
			this.resultPicture.Size = new System.Drawing.Size(20, 20);
			this.resultPicture.TabIndex = 3;
			this.resultPicture.TabStop = false;
			// 
			// infoLabel
			// 
			this.infoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.infoLabel.Location = new System.Drawing.Point(20, 20);
			this.infoLabel.Margin = new System.Windows.Forms.Padding(0);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new System.Drawing.Size(70, 20);
			this.infoLabel.TabIndex = 4;
			this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cleanButton
			// 
			this.cleanButton.BackgroundImage = account_manager_run.Properties.Resources.misc_cancel;
			this.cleanButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.cleanButton.Location = new System.Drawing.Point(140, 0);
			this.cleanButton.Margin = new System.Windows.Forms.Padding(0);
			this.cleanButton.Name = "cleanButton";
			this.cleanButton.Size = new System.Drawing.Size(20, 20);
			this.cleanButton.TabIndex = 5;
			this.cleanButton.UseVisualStyleBackColor = true;
			this.cleanButton.Click += new System.EventHandler(onCleanButton);
			// 
			// DroppedPinCodeControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.Controls.Add(this.pinLayout);
			this.Name = "DroppedPinCodeControl";
			this.Size = new System.Drawing.Size(160, 40);
			this.pinLayout.ResumeLayout(false);
			this.pinLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.resultPicture)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
