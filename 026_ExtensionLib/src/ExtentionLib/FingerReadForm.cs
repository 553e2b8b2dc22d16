/*
 * A two-step enrollment dialog built on SDKWorker: a first capture is shown, the user accepts it,
 * a second capture follows, and the two templates are compared. If they match, both template byte
 * arrays are Base64-encoded into the result and OK is enabled. The _secondTemplateCapturing flag
 * is the shared state that decides which template slot, label and accept button each worker event
 * updates. Closing the form unsubscribes from the worker and stops it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using static ExtensionLib.TorlarelSDKWrapper;

namespace ExtensionLib
{
    public class FingerReadForm : Form, IFingerCaptureForm
    {
        private SDKWorker _worker;
        private bool _secondTemplateCapturing;
        /// <summary>
        /// When set, the value appears in the caption and is passed to SDKWorker.Start; when null,
        /// the caption is left unchanged.
        /// </summary>
        private readonly int? _quality;

        private BSSDK_TEMPLATE_DATA _firstTemplate;
        private BSSDK_TEMPLATE_DATA _secondTemplate;

        /// <summary>
        /// Stays null until the two templates compare as a match; Item1 then holds the first
        /// template and Item2 the second, both Base64.
        /// </summary>
        private Tuple<string, string> _fingersData;

        public FingerReadForm(int? quality)
        {
            _quality = quality;

            _fingersData = null;

            _secondTemplateCapturing = false;
            // Handlers are attached here, but capture starts only in OnLoad, so no event can
            // arrive before InitializeComponent has created the controls.
            _worker = new SDKWorker();
            _worker.OnCaptureResult += onCaptureResult;
            _worker.OnCaptureFailed += onCaptureFailed;

            InitializeComponent();
        }

        private void onCaptureFailed(object sender, CaptureFailedEventArgs e)
        {
            // The phase flag picks the label to clear. The accept button is not touched, so a
            // button enabled by an earlier good capture stays enabled.
            Label opLabel = _secondTemplateCapturing ? secondOpLabel : firstOpLabel;
            Invoke(new Action(() => {
                    fingerPicture.SizeMode = PictureBoxSizeMode.CenterImage;
                    fingerPicture.Image = Properties.Resources.remove_picture;
                    infoLabel.Text = e.Error;
                    opLabel.Text = String.Empty;
            }));
        }

        private void onCaptureResult(object sender, CaptureEventArgs e)
        {
            Label opLabel = _secondTemplateCapturing ? secondOpLabel : firstOpLabel;
            String fmtQualityString = _secondTemplateCapturing ? Properties.Resources.SECOND_FINGER_SUC_QUALITY_FORMAT : Properties.Resources.FIRST_FINGER_SUC_QUALITY_FORMAT;
            Button opButton = _secondTemplateCapturing ? secondTemplateOkButton : firstTemplateOkButton;

            // The template is stored before any UI work and whatever thread raised the event, so
            // accepting always uses the latest capture.
            if (_secondTemplateCapturing)
            {
                _secondTemplate = e.Template;
            }
            else
            {
                _firstTemplate = e.Template;
            }

            // Controls are updated only when the handle exists and the event came from a thread
            // other than the UI thread; the stored template is kept either way.
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(new Action(() => {
                        opButton.Enabled = true;
                        opLabel.Text = String.Format(fmtQualityString, e.Template.quality);
                        fingerPicture.Image = e.FingerprintPicture;
                    }));
            }
        }

        public Tuple<string, string> GetFingersData()
        {
            return _fingersData;
        }

        /// <summary>
        /// Both accept buttons share this handler; the phase flag decides whether it moves on to
        /// the second capture or runs the comparison.
        /// </summary>
        private void onTemplateAccepted(object sender, EventArgs e)
        {
            if (_secondTemplateCapturing == false)
            {
                // Capture is stopped before the flag flips and restarted only afterwards, so the
                // flag is settled before the next capture begins.
                _worker.StopCapture();
                firstTemplateOkButton.Visible = false;

                secondOpLabel.Visible = true;
                secondOpPicture.Visible = true;
                secondTemplateOkButton.Visible = true;
                infoLabel.Text = Properties.Resources.BRING_FINGER_AGAIN;
                secondOpLabel.Text = Properties.Resources.SECOND_FINGER_WAITING;

                // This blocks the UI thread for 500 ms between stopping and restarting capture.
                System.Threading.Thread.Sleep(500);
                _secondTemplateCapturing = true;
                _worker.BeginCapture();
            }
            else
            {
                _worker.StopCapture();
                secondTemplateOkButton.Visible = false;

                // If the templates do not match, an error is shown. Capture stays stopped and the
                // second accept button stays hidden, so Cancel is the only remaining way out.
                if (_worker.Compare(ref _firstTemplate, ref _secondTemplate))
                {
                    _fingersData = Tuple.Create(
                        Convert.ToBase64String(_firstTemplate.data), Convert.ToBase64String(_secondTemplate.data) );

                    infoLabel.Text = Properties.Resources.Success;
                    okButton.Enabled = true;
                }
                else
                {
                    infoLabel.Text = String.Format(Properties.Resources.ERROR_FORMAT, Properties.Resources.ERROR_COMPARE);
                }
            }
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

        /// <summary>
        /// Handlers are detached before the worker is stopped, so no further callbacks reach the
        /// form while it shuts down.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_worker != null)
            {
                _worker.OnCaptureResult -= onCaptureResult;
                _worker.OnCaptureFailed -= onCaptureFailed;
                _worker.StopCapture();
                _worker.Stop();
            }

            base.OnFormClosing(e);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            firstOpLabel.Visible = true;
            firstOpPicture.Visible = true;
            firstTemplateOkButton.Visible = true;
            infoLabel.Text = Properties.Resources.BRING_FINGER;
            firstOpLabel.Text = Properties.Resources.FIRST_FINGER_WAITING;

            // For example, a quality of 80 gives a caption of the caption resource followed by "
            // (Q80)".
            if (_quality.HasValue)
            {
                Text = String.Format("{0} (Q{1})", Properties.Resources.GUI_FF_CAPTION, _quality.Value);
            }

            // Both calls come after base.OnLoad and the control setup above; Start receives the
            // quality before capture begins.
            _worker.Start(_quality);
            _worker.BeginCapture();
        }

		#region Windows Form Designer generated code
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label infoLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.PictureBox firstOpPicture;
		private System.Windows.Forms.Label firstOpLabel;
		private System.Windows.Forms.PictureBox secondOpPicture;
        private System.Windows.Forms.Button firstTemplateOkButton;
		private System.Windows.Forms.Label secondOpLabel;
		private System.Windows.Forms.Button secondTemplateOkButton;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FingerReadForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.firstOpPicture = new System.Windows.Forms.PictureBox();
            this.firstOpLabel = new System.Windows.Forms.Label();
            this.secondOpPicture = new System.Windows.Forms.PictureBox();
            this.firstTemplateOkButton = new System.Windows.Forms.Button();
            this.secondOpLabel = new System.Windows.Forms.Label();
            this.secondTemplateOkButton = new System.Windows.Forms.Button();
            this.fingerPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.firstOpPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondOpPicture)).BeginInit();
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
            this.firstOpLabel.Text = Properties.Resources.FIRST_FINGER_WAITING;
            this.firstOpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.firstOpLabel.Visible = false;
            // 
            // secondOpPicture
            // 
            this.secondOpPicture.Image = global::ExtensionLib.Properties.Resources.finger_picture;
            this.secondOpPicture.Location = new System.Drawing.Point(196, 116);
            this.secondOpPicture.Name = "secondOpPicture";
            this.secondOpPicture.Size = new System.Drawing.Size(64, 64);
            this.secondOpPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.secondOpPicture.TabIndex = 5;
            this.secondOpPicture.TabStop = false;
            this.secondOpPicture.Visible = false;
            // 
            // firstTemplateOkButton
            // 
            this.firstTemplateOkButton.Enabled = false;
            this.firstTemplateOkButton.Location = new System.Drawing.Point(288, 85);
            this.firstTemplateOkButton.Name = "firstTemplateOkButton";
            this.firstTemplateOkButton.Size = new System.Drawing.Size(110, 23);
            this.firstTemplateOkButton.TabIndex = 7;
            this.firstTemplateOkButton.Text = Properties.Resources.GUI_FF_ACCEPT;
            this.firstTemplateOkButton.UseVisualStyleBackColor = true;
            this.firstTemplateOkButton.Visible = false;
            this.firstTemplateOkButton.Click += this.onTemplateAccepted;
            // 
            // secondOpLabel
            // 
            this.secondOpLabel.Location = new System.Drawing.Point(266, 116);
            this.secondOpLabel.Name = "secondOpLabel";
            this.secondOpLabel.Size = new System.Drawing.Size(245, 36);
            this.secondOpLabel.TabIndex = 8;
            this.secondOpLabel.Text = Properties.Resources.SECOND_FINGER_WAITING;
            this.secondOpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.secondOpLabel.Visible = false;
            // 
            // secondTemplateOkButton
            // 
            this.secondTemplateOkButton.Enabled = false;
            this.secondTemplateOkButton.Location = new System.Drawing.Point(288, 155);
            this.secondTemplateOkButton.Name = "secondTemplateOkButton";
            this.secondTemplateOkButton.Size = new System.Drawing.Size(110, 23);
            this.secondTemplateOkButton.TabIndex = 9;
            this.secondTemplateOkButton.Text = Properties.Resources.GUI_FF_ACCEPT;
            this.secondTemplateOkButton.UseVisualStyleBackColor = true;
            this.secondTemplateOkButton.Visible = false;
            this.secondTemplateOkButton.Click += this.onTemplateAccepted;
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = global::ExtensionLib.Properties.Resources.reader;
            this.fingerPicture.Location = new System.Drawing.Point(0, 0);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new System.Drawing.Size(192, 288);
            this.fingerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 10;
            this.fingerPicture.TabStop = false;
            // 
            // FingerReadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
			this.ClientSize = new System.Drawing.Size(517, 288);
            this.Controls.Add(this.fingerPicture);
            this.Controls.Add(this.secondTemplateOkButton);
            this.Controls.Add(this.secondOpLabel);
            this.Controls.Add(this.firstTemplateOkButton);
            this.Controls.Add(this.secondOpPicture);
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
            this.Name = "FingerReadForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Properties.Resources.GUI_FF_CAPTION;
            ((System.ComponentModel.ISupportInitialize)(this.firstOpPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondOpPicture)).EndInit();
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
