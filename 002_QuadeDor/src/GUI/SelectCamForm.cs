/*
 * Lets the user pick one CamOption from a drop-down list, shows that option's compression setting,
 * and hands the choice back through SelectedOption when OK closes the dialog. Cancel and the
 * Escape key both close it with DialogResult.Cancel and leave SelectedOption unset.
 */
using AM.GUI.Theme;
using static QuadeDor.Objects.CamOptionsArgs;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Resources = QuadeDor.account_manager_run.Properties.Resources;

namespace QuadeDor.GUI
{
	class SelectCamForm : ColorizedForm
	{
		private System.ComponentModel.IContainer components;
		private ComboBox camCombo;
		private Label camLabel;
		private Label compressLabel;
		private Button cancelButton;
		private Button okButton;

		internal CamOption SelectedOption { get; private set; }
		/// <summary>
		/// options must hold at least one item, because index 0 is selected when initialOption is
		/// null or not found; if several options compare equal to initialOption, the last match
		/// wins.
		/// </summary>
		internal SelectCamForm(List<CamOption> options, CamOption initialOption)
		{
			InitializeComponent();

			camCombo.BeginUpdate();
			var initialSelectedIndex = 0;
			foreach (var option in options)
			{
				var index = camCombo.Items.Add(option);

				if (initialOption != null && initialOption == option)
					initialSelectedIndex = index;
			}

			// Setting the index raises SelectedIndexChanged, which fills the compression label for
			// the initial item.
			camCombo.SelectedIndex = initialSelectedIndex;
			camCombo.EndUpdate();
		}
		private void onCamComboSelectedIndexChanged(object sender, EventArgs e)
		{
			if (camCombo.SelectedItem is CamOption option)
				compressLabel.Text = string.Format(Resources.GUICamSelectCompressFmt, option.Compress == 0 ? Resources.GUICamSelectNoCompress : option.Compress.ToString());
		}
		private void onOk(object sender, EventArgs e)
		{
			SelectedOption = camCombo.SelectedItem as CamOption;

			DialogResult = DialogResult.OK;
			Close();
		}
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Returning true marks Escape as handled, so it is not passed on to the focused
			// control.
			if (keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				Close();

				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}
		private void onCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#region Windows Form Designer Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.camCombo = new System.Windows.Forms.ComboBox();
			this.camLabel = new System.Windows.Forms.Label();
			this.compressLabel = new System.Windows.Forms.Label();
			this.cancelButton = new AM.GUI.Theme.ColorizedButton();
			this.okButton = new AM.GUI.Theme.ColorizedButton();
			this.SuspendLayout();
			// 
			// camCombo
			// 
			this.camCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.camCombo.FormattingEnabled = true;
			this.camCombo.Location = new System.Drawing.Point(82, 10);
			this.camCombo.Name = "camCombo";
			this.camCombo.Size = new System.Drawing.Size(211, 21);
			this.camCombo.TabIndex = 1;
			this.camCombo.SelectedIndexChanged += new System.EventHandler(this.onCamComboSelectedIndexChanged);
			// 
			// camLabel
			// 
			this.camLabel.Location = new System.Drawing.Point(12, 9);
			this.camLabel.Name = "camLabel";
			this.camLabel.Size = new System.Drawing.Size(64, 20);
			this.camLabel.TabIndex = 2;
			this.camLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamSelectCam;
			this.camLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// compressLabel
			// 
			this.compressLabel.Location = new System.Drawing.Point(67, 38);
			this.compressLabel.Name = "compressLabel";
			this.compressLabel.Size = new System.Drawing.Size(164, 20);
			this.compressLabel.TabIndex = 4;
			this.compressLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamSelectCompressFmt;
			this.compressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(218, 65);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.onCancel);
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(137, 65);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 6;
			this.okButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.onOk);
			// 
			// SelectCamForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 94);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.compressLabel);
			this.Controls.Add(this.camLabel);
			this.Controls.Add(this.camCombo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectCamForm";
			this.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamSelectCaption;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
