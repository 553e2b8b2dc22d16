/*
 * A single-capture dialog driven through the host's core connector. The constructor picks the
 * reader picture from ReaderCoreType, subscribes to core messages and sends START_CAPTURE_FINGER.
 * A SESSION_FINGER_DATA message stores the template string and enables OK; a SESSION_MESSAGE
 * message shows the error text from the core. The result tuple carries the template with an empty
 * second item, and the subscription is removed when the form closes.
 */
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using System;
using System.Windows.Forms;

namespace ExtensionLib
{
	public class QuadeDorForm : Form, IFingerCaptureForm
	{
		private readonly IExtensionData _extentionData;
		private Tuple<string, string> _fingersData;
		private string _templateData;

		public QuadeDorForm(IExtensionData extentionsData)
		{
			// The constructor uses the data immediately below, so a null argument is rejected here
			// instead of failing later.
			if (extentionsData == null)
			{
				throw new ArgumentNullException("extentionsData");
			}
			_extentionData = extentionsData;
			_fingersData = null;
			
			InitializeComponent();

            // Any reader type other than "BSVEINS_BS4" gets the BS5M picture, which replaces the
            // designer's default image.
            if (_extentionData.CoreConnector.ReaderCoreType == "BSVEINS_BS4")
            {
                fingerPicture.Image = Properties.Resources.bs4_picture;
            }
            else
            {
                fingerPicture.Image = Properties.Resources.bs5m_picture;
            }

			// The handler is attached before the start command is sent, so messages produced in
			// reply to it can reach the form.
			_extentionData.CoreConnector.OnCoreMessage += onCoreMessage;
			_extentionData.CoreConnector.DoReact("START_CAPTURE_FINGER");
		}

	    private void onCoreMessage(object sender, CoreMessageArgs e)
	    {
	        // Actions other than the two handled here are ignored.
	        switch (e.Event.Action)
	        {
	            case "SESSION_FINGER_DATA":
	                _templateData = e.Event.GetParam("finger_template");

                    // The template string is kept exactly as the core sends it; Item2 is empty
                    // because this flow captures only once. A later SESSION_FINGER_DATA message
                    // replaces it.
                    _fingersData = Tuple.Create(_templateData, String.Empty);

	                Utils.InvokeSetLabelText(infoLabel, Properties.Resources.Success);
	                Utils.InvokeSetLabelText(firstOpLabel, String.Format(Properties.Resources.FINGER_QUALITY_FORMAT,
	                    e.Event.GetParam("finger_quality")));
	                Utils.InvokeSetPicture(firstOpPicture, Properties.Resources.ok_picture);

	                // OK becomes available only after template data has arrived; an error message
	                // does not disable it again.
	                Utils.InvokeSetControlEnabled(okButton, true);
	                break;
	            case "SESSION_MESSAGE":
	                // The error detail is left empty here; the core's "info" text goes into
	                // firstOpLabel instead.
	                Utils.InvokeSetLabelText(infoLabel, String.Format(Properties.Resources.ERROR_FORMAT, ""));
                    Utils.InvokeSetLabelText(firstOpLabel, e.Event.GetParam("info"));
	                Utils.InvokeSetPicture(firstOpPicture, Properties.Resources.remove_picture);
	                break;
	        }
	    }

	    public Tuple<string, string> GetFingersData()
	    {
			return _fingersData;
	    }

        protected override void OnFormClosing(FormClosingEventArgs e)
		{
		    // Only the subscription is removed; no stop command is sent to the core from this
		    // form.
		    _extentionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnFormClosing(e);
        }

		/// <summary>
		/// Capture was already started in the constructor, so this method only reveals the status
		/// controls and the prompt.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		    firstOpLabel.Visible = true;
		    firstOpPicture.Visible = true;

            infoLabel.Text = Properties.Resources.BRING_FINGER;
		}

		private void onOkButton(object sender, EventArgs e)
		{
		    DialogResult = DialogResult.OK;
		    Close();
		}
			
		private void onCancelButton(object sender, EventArgs e)
		{
		    DialogResult = DialogResult.Cancel;
		    Close();
		}

        #region Windows Form Designer generated code
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label infoLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.PictureBox firstOpPicture;
		private System.Windows.Forms.Label firstOpLabel;
        private System.Windows.Forms.PictureBox fingerPicture;
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuadeDorForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.firstOpPicture = new System.Windows.Forms.PictureBox();
            this.firstOpLabel = new System.Windows.Forms.Label();
            this.fingerPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.firstOpPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(404, 252);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(110, 24);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = Properties.Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += this.onCancelButton;
            // 
            // infoLabel
            // 
            this.infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.infoLabel.Location = new System.Drawing.Point(196, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(318, 43);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = Properties.Resources.GUI_FF_INIT_SESSION;
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(288, 252);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(110, 24);
            this.okButton.TabIndex = 2;
            this.okButton.Text = Properties.Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += this.onOkButton;
            // 
            // firstOpPicture
            // 
            this.firstOpPicture.Image = global::ExtensionLib.Properties.Resources.finger_picture;
            this.firstOpPicture.Location = new System.Drawing.Point(196, 46);
            this.firstOpPicture.Name = "firstOpPicture";
            this.firstOpPicture.Size = new System.Drawing.Size(64, 64);
            this.firstOpPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.firstOpPicture.TabIndex = 3;
            this.firstOpPicture.TabStop = false;
            this.firstOpPicture.Visible = false;
            // 
            // firstOpLabel
            // 
            this.firstOpLabel.Location = new System.Drawing.Point(266, 46);
            this.firstOpLabel.Name = "firstOpLabel";
            this.firstOpLabel.Size = new System.Drawing.Size(245, 36);
            this.firstOpLabel.TabIndex = 4;
            this.firstOpLabel.Text = Properties.Resources.WAITING_DATA;
            this.firstOpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.firstOpLabel.Visible = false;
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = global::ExtensionLib.Properties.Resources.bs4_picture;
            this.fingerPicture.Location = new System.Drawing.Point(0, 0);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new System.Drawing.Size(192, 288);
            this.fingerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 10;
            this.fingerPicture.TabStop = false;
            // 
            // QuadeDorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
			this.ClientSize = new System.Drawing.Size(517, 288);
            this.Controls.Add(this.fingerPicture);
            this.Controls.Add(this.firstOpLabel);
            this.Controls.Add(this.firstOpPicture);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuadeDorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Properties.Resources.GUI_FF_CAPTION;
            ((System.ComponentModel.ISupportInitialize)(this.firstOpPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The explicit interface member simply delegates to Form.ShowDialog.
        /// </summary>
        System.Windows.Forms.DialogResult IFingerCaptureForm.ShowDialog()
        {
            return ShowDialog();
        }
    }
}
