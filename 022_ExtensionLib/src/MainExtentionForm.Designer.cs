namespace ExtensionLib
{
    partial class MainExtentionForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainExtentionForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.DoneButton = new System.Windows.Forms.Button();
            this.UpdateButton = new System.Windows.Forms.Button();
            this.WriteCardBlockButton = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.ClearLogButton = new System.Windows.Forms.Button();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxOldPasC = new System.Windows.Forms.TextBox();
            this.ModifyPasswordButton = new System.Windows.Forms.Button();
            this.textBoxNewPas2C = new System.Windows.Forms.TextBox();
            this.KeysComboC = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SectorComboC = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxNewPasC = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ReadCardButton = new System.Windows.Forms.Button();
            this.BlockComboR = new System.Windows.Forms.ComboBox();
            this.textBoxDataR = new System.Windows.Forms.TextBox();
            this.KeysComboR = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SectorComboR = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxPasR = new System.Windows.Forms.TextBox();
            this.SavePassCheckBoxR = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.WriteCardButton = new System.Windows.Forms.Button();
            this.BlockComboW = new System.Windows.Forms.ComboBox();
            this.textBoxDataW = new System.Windows.Forms.TextBox();
            this.KeysComboW = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SectorComboW = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPasW = new System.Windows.Forms.TextBox();
            this.SavePassCheckBoxW = new System.Windows.Forms.CheckBox();
            this.UserCardsListBox = new System.Windows.Forms.ListBox();
            this.tabControl1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1212, 332);
            this.tabControl1.TabIndex = 7;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.DoneButton);
            this.tabPage2.Controls.Add(this.UpdateButton);
            this.tabPage2.Controls.Add(this.WriteCardBlockButton);
            this.tabPage2.Controls.Add(this.infoLabel);
            this.tabPage2.Controls.Add(this.cancelButton);
            this.tabPage2.Controls.Add(this.groupBox4);
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.UserCardsListBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1204, 306);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Card Settings";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // DoneButton
            // 
            this.DoneButton.Enabled = false;
            this.DoneButton.Location = new System.Drawing.Point(387, 166);
            this.DoneButton.Name = "DoneButton";
            this.DoneButton.Size = new System.Drawing.Size(129, 35);
            this.DoneButton.TabIndex = 18;
            this.DoneButton.Text = "Add card to user";
            this.DoneButton.UseVisualStyleBackColor = true;
            this.DoneButton.Click += new System.EventHandler(this.onOkButton);
            // 
            // UpdateButton
            // 
            this.UpdateButton.Location = new System.Drawing.Point(195, 207);
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Size = new System.Drawing.Size(186, 35);
            this.UpdateButton.TabIndex = 17;
            this.UpdateButton.Text = "Update card num";
            this.UpdateButton.UseVisualStyleBackColor = true;
            this.UpdateButton.Visible = false;
            this.UpdateButton.Click += new System.EventHandler(this.onUpdateButton);
            // 
            // WriteCardBlockButton
            // 
            this.WriteCardBlockButton.Enabled = false;
            this.WriteCardBlockButton.Location = new System.Drawing.Point(195, 166);
            this.WriteCardBlockButton.Name = "WriteCardBlockButton";
            this.WriteCardBlockButton.Size = new System.Drawing.Size(186, 35);
            this.WriteCardBlockButton.TabIndex = 16;
            this.WriteCardBlockButton.Text = "Write to card block";
            this.WriteCardBlockButton.UseVisualStyleBackColor = true;
            this.WriteCardBlockButton.Click += new System.EventHandler(this.onWriteCardBlockButton);
            // 
            // infoLabel
            // 
            this.infoLabel.Enabled = false;
            this.infoLabel.Location = new System.Drawing.Point(522, 167);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(331, 75);
            this.infoLabel.TabIndex = 14;
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(387, 207);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(129, 35);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.onCancelButton);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ClearLogButton);
            this.groupBox4.Controls.Add(this.textBoxLog);
            this.groupBox4.Location = new System.Drawing.Point(859, 6);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(339, 294);
            this.groupBox4.TabIndex = 12;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Log";
            // 
            // ClearLogButton
            // 
            this.ClearLogButton.Location = new System.Drawing.Point(6, 265);
            this.ClearLogButton.Name = "ClearLogButton";
            this.ClearLogButton.Size = new System.Drawing.Size(75, 23);
            this.ClearLogButton.TabIndex = 1;
            this.ClearLogButton.Text = "Clear";
            this.ClearLogButton.UseVisualStyleBackColor = true;
            this.ClearLogButton.Click += new System.EventHandler(this.onClearLogButton);
            // 
            // textBoxLog
            // 
            this.textBoxLog.Location = new System.Drawing.Point(6, 19);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.Size = new System.Drawing.Size(327, 240);
            this.textBoxLog.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.textBoxOldPasC);
            this.groupBox3.Controls.Add(this.ModifyPasswordButton);
            this.groupBox3.Controls.Add(this.textBoxNewPas2C);
            this.groupBox3.Controls.Add(this.KeysComboC);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.SectorComboC);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.textBoxNewPasC);
            this.groupBox3.Location = new System.Drawing.Point(548, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(305, 158);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Modify Password";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 51);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(69, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Old Passwod";
            // 
            // textBoxOldPasC
            // 
            this.textBoxOldPasC.Location = new System.Drawing.Point(106, 48);
            this.textBoxOldPasC.Name = "textBoxOldPasC";
            this.textBoxOldPasC.PasswordChar = '*';
            this.textBoxOldPasC.Size = new System.Drawing.Size(189, 20);
            this.textBoxOldPasC.TabIndex = 10;
            // 
            // ModifyPasswordButton
            // 
            this.ModifyPasswordButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.ModifyPasswordButton.Location = new System.Drawing.Point(9, 125);
            this.ModifyPasswordButton.Name = "ModifyPasswordButton";
            this.ModifyPasswordButton.Size = new System.Drawing.Size(126, 22);
            this.ModifyPasswordButton.TabIndex = 9;
            this.ModifyPasswordButton.Text = "Modify password";
            this.ModifyPasswordButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.ModifyPasswordButton.UseVisualStyleBackColor = true;
            this.ModifyPasswordButton.Click += new System.EventHandler(this.onModifyPasswordButton);
            // 
            // textBoxNewPas2C
            // 
            this.textBoxNewPas2C.Location = new System.Drawing.Point(106, 99);
            this.textBoxNewPas2C.Name = "textBoxNewPas2C";
            this.textBoxNewPas2C.PasswordChar = '*';
            this.textBoxNewPas2C.Size = new System.Drawing.Size(189, 20);
            this.textBoxNewPas2C.TabIndex = 8;
            // 
            // KeysComboC
            // 
            this.KeysComboC.FormattingEnabled = true;
            this.KeysComboC.Items.AddRange(new object[] {
            "KeyA",
            "KeyB"});
            this.KeysComboC.Location = new System.Drawing.Point(157, 19);
            this.KeysComboC.Name = "KeysComboC";
            this.KeysComboC.Size = new System.Drawing.Size(142, 21);
            this.KeysComboC.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 102);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(91, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Confirm Password";
            // 
            // SectorComboC
            // 
            this.SectorComboC.FormattingEnabled = true;
            this.SectorComboC.Location = new System.Drawing.Point(9, 19);
            this.SectorComboC.Name = "SectorComboC";
            this.SectorComboC.Size = new System.Drawing.Size(142, 21);
            this.SectorComboC.TabIndex = 1;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 77);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "Password";
            // 
            // textBoxNewPasC
            // 
            this.textBoxNewPasC.Location = new System.Drawing.Point(106, 74);
            this.textBoxNewPasC.Name = "textBoxNewPasC";
            this.textBoxNewPasC.PasswordChar = '*';
            this.textBoxNewPasC.Size = new System.Drawing.Size(189, 20);
            this.textBoxNewPasC.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ReadCardButton);
            this.groupBox2.Controls.Add(this.BlockComboR);
            this.groupBox2.Controls.Add(this.textBoxDataR);
            this.groupBox2.Controls.Add(this.KeysComboR);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.SectorComboR);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBoxPasR);
            this.groupBox2.Controls.Add(this.SavePassCheckBoxR);
            this.groupBox2.Location = new System.Drawing.Point(277, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(265, 158);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Read Data";
            // 
            // ReadCardButton
            // 
            this.ReadCardButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.ReadCardButton.Location = new System.Drawing.Point(9, 125);
            this.ReadCardButton.Name = "ReadCardButton";
            this.ReadCardButton.Size = new System.Drawing.Size(89, 22);
            this.ReadCardButton.TabIndex = 9;
            this.ReadCardButton.Text = "Read card";
            this.ReadCardButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.ReadCardButton.UseVisualStyleBackColor = true;
            this.ReadCardButton.Click += new System.EventHandler(this.readButton_Click);
            // 
            // BlockComboR
            // 
            this.BlockComboR.FormattingEnabled = true;
            this.BlockComboR.Location = new System.Drawing.Point(136, 19);
            this.BlockComboR.Name = "BlockComboR";
            this.BlockComboR.Size = new System.Drawing.Size(121, 21);
            this.BlockComboR.TabIndex = 2;
            // 
            // textBoxDataR
            // 
            this.textBoxDataR.Enabled = false;
            this.textBoxDataR.Location = new System.Drawing.Point(68, 99);
            this.textBoxDataR.Name = "textBoxDataR";
            this.textBoxDataR.Size = new System.Drawing.Size(189, 20);
            this.textBoxDataR.TabIndex = 8;
            // 
            // KeysComboR
            // 
            this.KeysComboR.FormattingEnabled = true;
            this.KeysComboR.Items.AddRange(new object[] {
            "KeyA",
            "KeyB"});
            this.KeysComboR.Location = new System.Drawing.Point(9, 46);
            this.KeysComboR.Name = "KeysComboR";
            this.KeysComboR.Size = new System.Drawing.Size(121, 21);
            this.KeysComboR.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 102);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Read Data";
            // 
            // SectorComboR
            // 
            this.SectorComboR.FormattingEnabled = true;
            this.SectorComboR.Location = new System.Drawing.Point(9, 19);
            this.SectorComboR.Name = "SectorComboR";
            this.SectorComboR.Size = new System.Drawing.Size(121, 21);
            this.SectorComboR.TabIndex = 1;
            this.SectorComboR.SelectedIndexChanged += new System.EventHandler(this.onSectorChangedR);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Password";
            // 
            // textBoxPasR
            // 
            this.textBoxPasR.Location = new System.Drawing.Point(68, 73);
            this.textBoxPasR.Name = "textBoxPasR";
            this.textBoxPasR.PasswordChar = '*';
            this.textBoxPasR.Size = new System.Drawing.Size(189, 20);
            this.textBoxPasR.TabIndex = 3;
            // 
            // SavePassCheckBoxR
            // 
            this.SavePassCheckBoxR.AutoSize = true;
            this.SavePassCheckBoxR.Checked = true;
            this.SavePassCheckBoxR.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SavePassCheckBoxR.Enabled = false;
            this.SavePassCheckBoxR.Location = new System.Drawing.Point(136, 48);
            this.SavePassCheckBoxR.Name = "SavePassCheckBoxR";
            this.SavePassCheckBoxR.Size = new System.Drawing.Size(100, 17);
            this.SavePassCheckBoxR.TabIndex = 5;
            this.SavePassCheckBoxR.Text = "Save Password";
            this.SavePassCheckBoxR.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.WriteCardButton);
            this.groupBox1.Controls.Add(this.BlockComboW);
            this.groupBox1.Controls.Add(this.textBoxDataW);
            this.groupBox1.Controls.Add(this.KeysComboW);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.SectorComboW);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBoxPasW);
            this.groupBox1.Controls.Add(this.SavePassCheckBoxW);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(265, 158);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Write Data";
            // 
            // WriteCardButton
            // 
            this.WriteCardButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.WriteCardButton.Location = new System.Drawing.Point(9, 125);
            this.WriteCardButton.Name = "WriteCardButton";
            this.WriteCardButton.Size = new System.Drawing.Size(89, 22);
            this.WriteCardButton.TabIndex = 9;
            this.WriteCardButton.Text = "Write card";
            this.WriteCardButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.WriteCardButton.UseVisualStyleBackColor = true;
            this.WriteCardButton.Click += new System.EventHandler(this.onWriteCardButton);
            // 
            // BlockComboW
            // 
            this.BlockComboW.FormattingEnabled = true;
            this.BlockComboW.Location = new System.Drawing.Point(136, 19);
            this.BlockComboW.Name = "BlockComboW";
            this.BlockComboW.Size = new System.Drawing.Size(121, 21);
            this.BlockComboW.TabIndex = 2;
            // 
            // textBoxDataW
            // 
            this.textBoxDataW.Enabled = false;
            this.textBoxDataW.Location = new System.Drawing.Point(68, 99);
            this.textBoxDataW.MaxLength = 16;
            this.textBoxDataW.Name = "textBoxDataW";
            this.textBoxDataW.Size = new System.Drawing.Size(189, 20);
            this.textBoxDataW.TabIndex = 8;
            // 
            // KeysComboW
            // 
            this.KeysComboW.FormattingEnabled = true;
            this.KeysComboW.Items.AddRange(new object[] {
            "KeyA",
            "KeyB"});
            this.KeysComboW.Location = new System.Drawing.Point(9, 46);
            this.KeysComboW.Name = "KeysComboW";
            this.KeysComboW.Size = new System.Drawing.Size(121, 21);
            this.KeysComboW.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 102);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Data";
            // 
            // SectorComboW
            // 
            this.SectorComboW.FormattingEnabled = true;
            this.SectorComboW.Location = new System.Drawing.Point(9, 19);
            this.SectorComboW.Name = "SectorComboW";
            this.SectorComboW.Size = new System.Drawing.Size(121, 21);
            this.SectorComboW.TabIndex = 1;
            this.SectorComboW.SelectedIndexChanged += new System.EventHandler(this.onSectorChangedW);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 76);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Password";
            // 
            // textBoxPasW
            // 
            this.textBoxPasW.Location = new System.Drawing.Point(68, 73);
            this.textBoxPasW.Name = "textBoxPasW";
            this.textBoxPasW.PasswordChar = '*';
            this.textBoxPasW.Size = new System.Drawing.Size(189, 20);
            this.textBoxPasW.TabIndex = 3;
            // 
            // SavePassCheckBoxW
            // 
            this.SavePassCheckBoxW.AutoSize = true;
            this.SavePassCheckBoxW.Checked = true;
            this.SavePassCheckBoxW.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SavePassCheckBoxW.Enabled = false;
            this.SavePassCheckBoxW.Location = new System.Drawing.Point(136, 48);
            this.SavePassCheckBoxW.Name = "SavePassCheckBoxW";
            this.SavePassCheckBoxW.Size = new System.Drawing.Size(100, 17);
            this.SavePassCheckBoxW.TabIndex = 5;
            this.SavePassCheckBoxW.Text = "Save Password";
            this.SavePassCheckBoxW.UseVisualStyleBackColor = true;
            // 
            // UserCardsListBox
            // 
            this.UserCardsListBox.Enabled = false;
            this.UserCardsListBox.FormattingEnabled = true;
            this.UserCardsListBox.Location = new System.Drawing.Point(6, 166);
            this.UserCardsListBox.Name = "UserCardsListBox";
            this.UserCardsListBox.Size = new System.Drawing.Size(183, 134);
            this.UserCardsListBox.TabIndex = 15;
            this.UserCardsListBox.SelectedIndexChanged += new System.EventHandler(this.onCardListBoxSelect);
            // 
            // MainExtentionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(1226, 348);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainExtentionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Work with cards";
            this.Load += new System.EventHandler(this.onMainExtentionFormLoad);
            this.tabControl1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ComboBox KeysComboW;
        private System.Windows.Forms.TextBox textBoxPasW;
        private System.Windows.Forms.ComboBox BlockComboW;
        private System.Windows.Forms.ComboBox SectorComboW;
        private System.Windows.Forms.CheckBox SavePassCheckBoxW;
        private System.Windows.Forms.TextBox textBoxDataW;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox BlockComboR;
        private System.Windows.Forms.TextBox textBoxDataR;
        private System.Windows.Forms.ComboBox KeysComboR;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox SectorComboR;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxPasR;
        private System.Windows.Forms.CheckBox SavePassCheckBoxR;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button WriteCardButton;
        private System.Windows.Forms.Button ReadCardButton;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxOldPasC;
        private System.Windows.Forms.Button ModifyPasswordButton;
        private System.Windows.Forms.TextBox textBoxNewPas2C;
        private System.Windows.Forms.ComboBox KeysComboC;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox SectorComboC;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxNewPasC;
        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ListBox UserCardsListBox;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.Button ClearLogButton;
        private System.Windows.Forms.Button UpdateButton;
        private System.Windows.Forms.Button WriteCardBlockButton;
        private System.Windows.Forms.Button DoneButton;
    }
}
