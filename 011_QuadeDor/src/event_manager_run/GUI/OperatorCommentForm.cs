/*
 * Dialog in which an operator types a comment. OK stores the text in Comment and closes with
 * DialogResult.OK; Cancel closes with Cancel and leaves Comment empty.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace QuadeDor.event_manager_run.GUI {
	
	internal class OperatorCommentForm : Form {
		
		internal OperatorCommentForm() {
			InitializeComponent();
			Comment = string.Empty;
		}

		private void onOKBtn(object sender, EventArgs e) {
			DialogResult = DialogResult.OK;
			Comment = commentText.Text;
			Close();
		}

		private void onCancelBtn(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void onCommentTextChanged(object sender, EventArgs e) {
			// OK is enabled only for non-blank text without '<', '>' or '|'; any of those
			// characters also shows the warning. For example, 'a|b' disables OK.
			var valid = commentText.Text.IndexOfAny(new[] { '<', '>', '|' }) == -1;
			okBtn.Enabled = valid && !string.IsNullOrWhiteSpace(commentText.Text);
			warningLabel.Visible = !valid;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			commentText = new RichTextBox();
			cancelBtn = new Button();
			okBtn = new Button();
			warningLabel = new Label();
			SuspendLayout();
			commentText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			commentText.Location = new System.Drawing.Point(2, 4);
			commentText.MaxLength = 255;
			commentText.Name = "commentText";
			commentText.Size = new System.Drawing.Size(447, 124);
			commentText.TabIndex = 0;
			commentText.Text = "";
			commentText.TextChanged += new System.EventHandler(onCommentTextChanged);
			cancelBtn.Location = new System.Drawing.Point(374, 131);
			cancelBtn.Name = "cancelBtn";
			cancelBtn.Size = new System.Drawing.Size(75, 23);
			cancelBtn.TabIndex = 1;
			cancelBtn.Text = Properties.Resources.GUICommonCancel;
			cancelBtn.UseVisualStyleBackColor = true;
			cancelBtn.Click += new System.EventHandler(onCancelBtn);
			okBtn.Enabled = false;
			okBtn.Location = new System.Drawing.Point(293, 131);
			okBtn.Name = "okBtn";
			okBtn.Size = new System.Drawing.Size(75, 23);
			okBtn.TabIndex = 2;
			okBtn.Text = Properties.Resources.GUICommonOK;
			okBtn.UseVisualStyleBackColor = true;
			okBtn.Click += new System.EventHandler(onOKBtn);
			warningLabel.Location = new System.Drawing.Point(2, 131);
			warningLabel.Name = "warningLabel";
			warningLabel.Size = new System.Drawing.Size(285, 23);
			warningLabel.TabIndex = 3;
			warningLabel.Text = Properties.Resources.GUIOpCommentWarning;
			warningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			warningLabel.Visible = false;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = Properties.Settings.Default.MainBackcolor;
			ClientSize = new System.Drawing.Size(451, 158);
			Controls.Add((System.Windows.Forms.Control)this.warningLabel);
			Controls.Add((System.Windows.Forms.Control)this.okBtn);
			Controls.Add((System.Windows.Forms.Control)this.cancelBtn);
			Controls.Add((System.Windows.Forms.Control)this.commentText);
			ForeColor = Properties.Settings.Default.MainForecolor;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Icon = Properties.Resources.notifyIcon;
			Name = "OperatorCommentForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Properties.Resources.GUIOpFormCaption;
			TopMost = true;
			ResumeLayout(false);
		}

        internal string Comment { get; private set; }

		private IContainer components;
		private RichTextBox commentText;
		private Button cancelBtn;
		private Button okBtn;
		private Label warningLabel;
	}

}
