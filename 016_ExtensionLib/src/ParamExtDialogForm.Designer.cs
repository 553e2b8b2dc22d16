namespace ExtensionLib
{
	partial class ParamExtDialogForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamExtDialogForm));
			this.swipeTimesSpin = new System.Windows.Forms.NumericUpDown();
			this.swipeTimesLabel = new System.Windows.Forms.Label();
			this.groupsList = new System.Windows.Forms.CheckedListBox();
			this.authPassText = new System.Windows.Forms.TextBox();
			this.authPassLabel = new System.Windows.Forms.Label();
			this.cardTypeCombo = new System.Windows.Forms.ComboBox();
			this.cardTypeLabel = new System.Windows.Forms.Label();
			this.leaderCardCheck = new System.Windows.Forms.CheckBox();
			this.cancelButton = new AM.GUI.Theme.ColorizedButton();
			this.applyButton = new AM.GUI.Theme.ColorizedButton();
			this.mainTree = new AM.GUI.Theme.ColorizedTreeView();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.verifyModeLabel = new System.Windows.Forms.Label();
			this.verifyModeCombo = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.swipeTimesSpin)).BeginInit();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// swipeTimesSpin
			// 
			this.mainLayout.SetColumnSpan(this.swipeTimesSpin, 2);
			this.swipeTimesSpin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.swipeTimesSpin.Location = new System.Drawing.Point(391, 55);
			this.swipeTimesSpin.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.swipeTimesSpin.Name = "swipeTimesSpin";
			this.swipeTimesSpin.Size = new System.Drawing.Size(85, 20);
			this.swipeTimesSpin.TabIndex = 11;
			this.swipeTimesSpin.ValueChanged += new System.EventHandler(this.onSomeOptionChanged);
			// 
			// swipeTimesLabel
			// 
			this.swipeTimesLabel.AutoSize = true;
			this.swipeTimesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.swipeTimesLabel.Location = new System.Drawing.Point(291, 52);
			this.swipeTimesLabel.Name = "swipeTimesLabel";
			this.swipeTimesLabel.Size = new System.Drawing.Size(94, 26);
			this.swipeTimesLabel.TabIndex = 10;
			this.swipeTimesLabel.Text = Properties.Resources.MaxSwipeTimes;
			this.swipeTimesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupsList
			// 
			this.mainLayout.SetColumnSpan(this.groupsList, 4);
			this.groupsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupsList.FormattingEnabled = true;
			this.groupsList.Location = new System.Drawing.Point(290, 132);
			this.groupsList.Margin = new System.Windows.Forms.Padding(2);
			this.groupsList.Name = "groupsList";
			this.groupsList.Size = new System.Drawing.Size(257, 253);
			this.groupsList.Sorted = true;
			this.groupsList.TabIndex = 9;
			this.groupsList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.onGroupsListItemCheck);
			// 
			// authPassText
			// 
			this.mainLayout.SetColumnSpan(this.authPassText, 3);
			this.authPassText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.authPassText.Location = new System.Drawing.Point(391, 81);
			this.authPassText.MaxLength = 8;
			this.authPassText.Name = "authPassText";
			this.authPassText.Size = new System.Drawing.Size(155, 20);
			this.authPassText.TabIndex = 8;
			this.authPassText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.authPassText.TextChanged += new System.EventHandler(this.onSomeOptionChanged);
			this.authPassText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.onAuthPassTextKeyPress);
			// 
			// authPassLabel
			// 
			this.authPassLabel.AutoSize = true;
			this.authPassLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.authPassLabel.Location = new System.Drawing.Point(291, 78);
			this.authPassLabel.Name = "authPassLabel";
			this.authPassLabel.Size = new System.Drawing.Size(94, 26);
			this.authPassLabel.TabIndex = 7;
			this.authPassLabel.Text = Properties.Resources.AuthPass;
			this.authPassLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cardTypeCombo
			// 
			this.mainLayout.SetColumnSpan(this.cardTypeCombo, 3);
			this.cardTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cardTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cardTypeCombo.FormattingEnabled = true;
			this.cardTypeCombo.Items.AddRange(new object[] {
            Properties.Resources.CardType0,
            Properties.Resources.CardType1,
            Properties.Resources.CardType2,
            Properties.Resources.CardType3,
            Properties.Resources.CardType4,
            Properties.Resources.CardType5,
            Properties.Resources.CardType6,
            Properties.Resources.CardType7});
			this.cardTypeCombo.Location = new System.Drawing.Point(391, 3);
			this.cardTypeCombo.Name = "cardTypeCombo";
			this.cardTypeCombo.Size = new System.Drawing.Size(155, 21);
			this.cardTypeCombo.TabIndex = 6;
			this.cardTypeCombo.SelectedIndexChanged += new System.EventHandler(this.onSomeOptionChanged);
			// 
			// cardTypeLabel
			// 
			this.cardTypeLabel.AutoSize = true;
			this.cardTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cardTypeLabel.Location = new System.Drawing.Point(291, 0);
			this.cardTypeLabel.Name = "cardTypeLabel";
			this.cardTypeLabel.Size = new System.Drawing.Size(94, 26);
			this.cardTypeLabel.TabIndex = 6;
			this.cardTypeLabel.Text = Properties.Resources.CardTypeLabel;
			this.cardTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// leaderCardCheck
			// 
			this.leaderCardCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.mainLayout.SetColumnSpan(this.leaderCardCheck, 2);
			this.leaderCardCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leaderCardCheck.Location = new System.Drawing.Point(291, 29);
			this.leaderCardCheck.Name = "leaderCardCheck";
			this.leaderCardCheck.Size = new System.Drawing.Size(115, 20);
			this.leaderCardCheck.TabIndex = 2;
			this.leaderCardCheck.Text = Properties.Resources.LeaderCard;
			this.leaderCardCheck.UseVisualStyleBackColor = true;
			this.leaderCardCheck.CheckedChanged += new System.EventHandler(this.onSomeOptionChanged);
			// 
			// cancelButton
			// 
			this.cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cancelButton.Location = new System.Drawing.Point(480, 388);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(1);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(68, 24);
			this.cancelButton.TabIndex = 10;
			this.cancelButton.Text = Properties.Resources.CaptionCancel;
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.onCancelButtonClick);
			// 
			// applyButton
			// 
			this.mainLayout.SetColumnSpan(this.applyButton, 2);
			this.applyButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.applyButton.Enabled = false;
			this.applyButton.Location = new System.Drawing.Point(410, 388);
			this.applyButton.Margin = new System.Windows.Forms.Padding(1);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(68, 24);
			this.applyButton.TabIndex = 9;
			this.applyButton.Text = Properties.Resources.CaptionApply;
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new System.EventHandler(this.onApplyButtonClick);
			// 
			// mainTree
			// 
			this.mainTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainTree.FullRowSelect = true;
			this.mainTree.HideSelection = false;
			this.mainTree.Location = new System.Drawing.Point(1, 1);
			this.mainTree.Margin = new System.Windows.Forms.Padding(1);
			this.mainTree.Name = "mainTree";
			this.mainLayout.SetRowSpan(this.mainTree, 7);
			this.mainTree.Size = new System.Drawing.Size(286, 411);
			this.mainTree.TabIndex = 4;
			this.mainTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.onMainTreeAfterSelect);
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 5;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.mainLayout.Controls.Add(this.verifyModeLabel, 1, 4);
			this.mainLayout.Controls.Add(this.mainTree, 0, 0);
			this.mainLayout.Controls.Add(this.groupsList, 1, 5);
			this.mainLayout.Controls.Add(this.applyButton, 2, 6);
			this.mainLayout.Controls.Add(this.authPassText, 2, 3);
			this.mainLayout.Controls.Add(this.swipeTimesSpin, 2, 2);
			this.mainLayout.Controls.Add(this.authPassLabel, 1, 3);
			this.mainLayout.Controls.Add(this.cancelButton, 4, 6);
			this.mainLayout.Controls.Add(this.cardTypeLabel, 1, 0);
			this.mainLayout.Controls.Add(this.cardTypeCombo, 2, 0);
			this.mainLayout.Controls.Add(this.swipeTimesLabel, 1, 2);
			this.mainLayout.Controls.Add(this.leaderCardCheck, 1, 1);
			this.mainLayout.Controls.Add(this.verifyModeCombo, 2, 4);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 7;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.Size = new System.Drawing.Size(549, 413);
			this.mainLayout.TabIndex = 12;
			// 
			// verifyModeLabel
			// 
			this.verifyModeLabel.Location = new System.Drawing.Point(291, 104);
			this.verifyModeLabel.Name = "verifyModeLabel";
			this.verifyModeLabel.Size = new System.Drawing.Size(94, 26);
			this.verifyModeLabel.TabIndex = 13;
			this.verifyModeLabel.Text = Properties.Resources.VerifyMode;
			this.verifyModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// verifyModeCombo
			// 
			this.mainLayout.SetColumnSpan(this.verifyModeCombo, 3);
			this.verifyModeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.verifyModeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.verifyModeCombo.FormattingEnabled = true;
			this.verifyModeCombo.Location = new System.Drawing.Point(391, 107);
			this.verifyModeCombo.MaxDropDownItems = 16;
			this.verifyModeCombo.Name = "verifyModeCombo";
			this.verifyModeCombo.Size = new System.Drawing.Size(155, 21);
			this.verifyModeCombo.Sorted = true;
			this.verifyModeCombo.TabIndex = 14;
			this.verifyModeCombo.SelectedIndexChanged += new System.EventHandler(this.onSomeOptionChanged);
			// 
			// ParamExtDialogForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(549, 413);
			this.Controls.Add(this.mainLayout);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(450, 255);
			this.Name = "ParamExtDialogForm";
			this.Text = Properties.Resources.ExtDialogTitle;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.onExtDialogFormClosed);
			this.Load += new System.EventHandler(this.onExtDialogFormLoad);
			((System.ComponentModel.ISupportInitialize)(this.swipeTimesSpin)).EndInit();
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox leaderCardCheck;
		private System.Windows.Forms.Label cardTypeLabel;
		private AM.GUI.Theme.ColorizedButton cancelButton;
		private AM.GUI.Theme.ColorizedButton applyButton;
		private AM.GUI.Theme.ColorizedTreeView mainTree;
		private System.Windows.Forms.ComboBox cardTypeCombo;
		private System.Windows.Forms.TextBox authPassText;
		private System.Windows.Forms.Label authPassLabel;
		private System.Windows.Forms.CheckedListBox groupsList;
		private System.Windows.Forms.NumericUpDown swipeTimesSpin;
		private System.Windows.Forms.Label swipeTimesLabel;
		private System.Windows.Forms.TableLayoutPanel mainLayout;
		private System.Windows.Forms.Label verifyModeLabel;
		private System.Windows.Forms.ComboBox verifyModeCombo;
	}
}
