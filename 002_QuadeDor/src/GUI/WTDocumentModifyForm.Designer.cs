namespace QuadeDor.GUI
{
    partial class WTDocumentModifyForm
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
            this.nameEdit = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.codeLabel = new System.Windows.Forms.Label();
            this.codeText = new System.Windows.Forms.TextBox();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.codeNumLabel = new System.Windows.Forms.Label();
            this.timeCheck = new System.Windows.Forms.CheckBox();
            this.codeNumSpin = new System.Windows.Forms.NumericUpDown();
            this.descriptionRich = new System.Windows.Forms.RichTextBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.saveButton = new AM.GUI.Theme.ColorizedButton();
            this.cancelButton = new AM.GUI.Theme.ColorizedButton();
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.codeNumSpin)).BeginInit();
            this.SuspendLayout();
            // 
            // nameEdit
            // 
            this.mainLayout.SetColumnSpan(this.nameEdit, 5);
            this.nameEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nameEdit.Location = new System.Drawing.Point(91, 2);
            this.nameEdit.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
            this.nameEdit.Name = "nameEdit";
            this.nameEdit.Size = new System.Drawing.Size(331, 20);
            this.nameEdit.TabIndex = 1;
            this.nameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nameLabel
            // 
            this.nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nameLabel.Location = new System.Drawing.Point(1, 0);
            this.nameLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(88, 23);
            this.nameLabel.TabIndex = 2;
            this.nameLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.Name;
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // codeLabel
            // 
            this.codeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeLabel.Location = new System.Drawing.Point(1, 23);
            this.codeLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.codeLabel.Name = "codeLabel";
            this.codeLabel.Size = new System.Drawing.Size(88, 23);
            this.codeLabel.TabIndex = 36;
            this.codeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTDocCode;
            this.codeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // codeText
            // 
            this.mainLayout.SetColumnSpan(this.codeText, 2);
            this.codeText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeText.Location = new System.Drawing.Point(91, 25);
            this.codeText.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
            this.codeText.Name = "codeText";
            this.codeText.Size = new System.Drawing.Size(121, 20);
            this.codeText.TabIndex = 35;
            this.codeText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 6;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.mainLayout.Controls.Add(this.nameLabel, 0, 0);
            this.mainLayout.Controls.Add(this.codeText, 1, 1);
            this.mainLayout.Controls.Add(this.codeLabel, 0, 1);
            this.mainLayout.Controls.Add(this.nameEdit, 1, 0);
            this.mainLayout.Controls.Add(this.descriptionRich, 1, 3);
            this.mainLayout.Controls.Add(this.descriptionLabel, 0, 3);
            this.mainLayout.Controls.Add(this.timeCheck, 3, 2);
            this.mainLayout.Controls.Add(this.codeNumSpin, 1, 2);
            this.mainLayout.Controls.Add(this.codeNumLabel, 0, 2);
            this.mainLayout.Controls.Add(this.saveButton, 4, 4);
            this.mainLayout.Controls.Add(this.cancelButton, 5, 4);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 5;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.mainLayout.Size = new System.Drawing.Size(423, 237);
            this.mainLayout.TabIndex = 37;
            // 
            // codeNumLabel
            // 
            this.codeNumLabel.Location = new System.Drawing.Point(1, 46);
            this.codeNumLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.codeNumLabel.Name = "codeNumLabel";
            this.codeNumLabel.Size = new System.Drawing.Size(88, 23);
            this.codeNumLabel.TabIndex = 38;
            this.codeNumLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTDocDigitCode;
            this.codeNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timeCheck
            // 
            this.timeCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mainLayout.SetColumnSpan(this.timeCheck, 3);
            this.timeCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timeCheck.Location = new System.Drawing.Point(216, 49);
            this.timeCheck.Name = "timeCheck";
            this.timeCheck.Size = new System.Drawing.Size(204, 17);
            this.timeCheck.TabIndex = 37;
            this.timeCheck.UseVisualStyleBackColor = true;
            // 
            // codeNumSpin
            // 
            this.mainLayout.SetColumnSpan(this.codeNumSpin, 2);
            this.codeNumSpin.Location = new System.Drawing.Point(91, 48);
            this.codeNumSpin.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
            this.codeNumSpin.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.codeNumSpin.Name = "codeNumSpin";
            this.codeNumSpin.Size = new System.Drawing.Size(121, 20);
            this.codeNumSpin.TabIndex = 39;
            this.codeNumSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // descriptionRich
            // 
            this.descriptionRich.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mainLayout.SetColumnSpan(this.descriptionRich, 5);
            this.descriptionRich.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionRich.Location = new System.Drawing.Point(91, 70);
            this.descriptionRich.Margin = new System.Windows.Forms.Padding(1);
            this.descriptionRich.Name = "descriptionRich";
            this.descriptionRich.Size = new System.Drawing.Size(331, 142);
            this.descriptionRich.TabIndex = 40;
            this.descriptionRich.Text = "";
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionLabel.Location = new System.Drawing.Point(1, 69);
            this.descriptionLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(88, 144);
            this.descriptionLabel.TabIndex = 41;
            this.descriptionLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonDescr;
            this.descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // saveButton
            // 
            this.saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.saveButton.Location = new System.Drawing.Point(264, 214);
            this.saveButton.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(78, 22);
            this.saveButton.TabIndex = 42;
            this.saveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
            this.saveButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cancelButton.Location = new System.Drawing.Point(344, 214);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(78, 22);
            this.cancelButton.TabIndex = 43;
            this.cancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // WTDocumentModifyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(423, 237);
            this.Controls.Add(this.mainLayout);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WTDocumentModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.codeNumSpin)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox nameEdit;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.Label codeNumLabel;
        private System.Windows.Forms.TextBox codeText;
        private System.Windows.Forms.Label codeLabel;
        private System.Windows.Forms.CheckBox timeCheck;
        private System.Windows.Forms.NumericUpDown codeNumSpin;
        private System.Windows.Forms.RichTextBox descriptionRich;
        private System.Windows.Forms.Label descriptionLabel;
        private AM.GUI.Theme.ColorizedButton saveButton;
        private AM.GUI.Theme.ColorizedButton cancelButton;
    }
}
