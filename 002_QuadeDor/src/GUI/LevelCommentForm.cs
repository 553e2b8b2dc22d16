/*
 * Dialog for editing one comment text. Each edit re-checks the text: if it contains restricted
 * characters the OK button is disabled and the box turns misty rose. Pressing OK stores the text
 * and sets DialogResult.OK, and the caller then reads it through GetResult.
 */
using System;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;
using System.Drawing;

namespace QuadeDor.GUI
{
	internal class LevelCommentForm : VolatileDataBaseForm
	{
		protected override Guid formGuid { get { return Utils.LEVEL_COMMENT_MODIFY_GUID; } }
		protected override Size defaultFormClienSize { get { return new Size(400, 180); } }

		private string _result;

		#region Public

		internal LevelCommentForm(string comment)
		{
			InitializeComponent();

			// The initial text is set before the handler is attached, so it is not checked and OK
			// starts enabled.
			commentRich.Text = comment;
			commentRich.TextChanged += onCommentChanged;
		}

		internal LevelCommentForm() : this(string.Empty)
		{

		}

		#endregion

		#region Private

		private void onCommentChanged(object sender, EventArgs e)
		{
			bool commentValid = !commentRich.Text.HasRestrictedCharacrters();
			okButton.Enabled = commentValid;
			commentRich.BackColor = (commentValid) ? SystemColors.Window : Color.MistyRose;
		}

		/// <summary>
		/// Null until OK has been pressed.
		/// </summary>
		internal string GetResult()
		{
			return _result;
		}

		private void onOk(object sender, EventArgs e)
		{
			_result = commentRich.Text;
			DialogResult = DialogResult.OK;
		}

		#endregion

		#region Designed code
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
			this.okButton = new AM.GUI.Theme.ColorizedButton();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.commentRich = new System.Windows.Forms.RichTextBox();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(284, 115);
			this.okButton.Margin = new System.Windows.Forms.Padding(0);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(100, 26);
			this.okButton.TabIndex = 6;
			this.okButton.Text = Resources.GUICommonOK;
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.onOk);
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 2;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.mainLayout.Controls.Add(this.okButton, 1, 1);
			this.mainLayout.Controls.Add(this.commentRich, 0, 0);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 2;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.Size = new System.Drawing.Size(384, 141);
			this.mainLayout.TabIndex = 7;
			// 
			// commentRich
			// 
			this.mainLayout.SetColumnSpan(this.commentRich, 2);
			this.commentRich.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commentRich.Location = new System.Drawing.Point(1, 1);
			this.commentRich.Margin = new System.Windows.Forms.Padding(1);
			this.commentRich.Name = "commentRich";
			this.commentRich.Size = new System.Drawing.Size(382, 113);
			this.commentRich.TabIndex = 0;
			this.commentRich.Text = "";
			// 
			// LevelCommentForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = applyGUIParamsAndGetSize();
			this.Controls.Add(this.mainLayout);
			this.DoubleBuffered = true;
			this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 180);
			this.Name = "LevelCommentForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIRegionCommentLabel;
			this.TopMost = true;
			this.mainLayout.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.TableLayoutPanel mainLayout;
		private System.Windows.Forms.RichTextBox commentRich;
		#endregion
	}
}
