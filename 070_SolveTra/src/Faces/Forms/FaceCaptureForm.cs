/*
 * A modal WinForms dialog that asks the core connector to capture a face and collects the returned
 * image and templates. The capture button creates a fresh session guid and sends a capture message
 * carrying the chosen threshold. Core messages arrive through an event that is subscribed on Shown
 * and removed on FormClosed, and they are marshalled to the UI thread with Invoke. Only messages
 * carrying the current guid are handled. A success reply fills a FaceIntellectData that callers
 * read through GetData after an OK result.
 */
using SolveTra.Params.Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AM.Extension;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using SolveTra.Base.Forms;
using SolveTra.Faces.Intellect;
using SolveTra.Person;

namespace SolveTra.Faces.Forms
{
	internal class FaceCaptureForm : Form
	{
		/// <summary>
		/// Calling resetData here means GetData returns an empty FaceIntellectData rather than
		/// null, even if no capture ever ran.
		/// </summary>
		public FaceCaptureForm(IExtensionData extentionData)
		{
			if (extentionData == null) throw new ArgumentNullException("extentionData");

			InitializeComponent();
			localization();

			_extensionData = extentionData;
			_operationSessionGuid = Guid.Empty;
			resetData();

			_thresoldComboBox.DataSource = FaceResourcesHelper.IntellectThresoldList;
		}

		private void localization()
		{
			Icon = Properties.Resources.Torvinix_32_icon;
			Text = Properties.Resources.FaceCaptureForm_Caption;

			_thresoldLabel.Text = Properties.Resources.FaceCaptureForm_Thresold;
			_thresoldComboBox.DataSource = FaceResourcesHelper.IntellectThresoldList;

			_captureButton.Text = Properties.Resources.FaceCaptureForm_Capture;
			_abortButton.Text = Properties.Resources.All_Abort;

			_okButton.Text = Properties.Resources.All_Ok;
			_cancelButton.Text = Properties.Resources.All_Cancel;
		}

		private void resetData()
		{
			_result = new FaceIntellectData();
		}

		public FaceIntellectData GetData()
		{
			return _result;
		}

		/// <summary>
		/// Every showing restores the idle state: capture is the only action enabled, and the combo
		/// box gets the remembered threshold index. Setting SelectedIndex throws if that index is
		/// not within the data source list.
		/// </summary>
		private void shown(object sender, EventArgs e)
		{
			_operationSessionGuid = Guid.Empty;
			_infoLabel.Text = Properties.Resources.FaceCaptureForm_WaitingAction;
			_deviceLabel.Text = string.Empty;
			_faceImage.Image = Properties.Resources.Clock_128;
			_thresoldComboBox.SelectedIndex = _thresoltDefault;

			_captureButton.Enabled = true;
			_abortButton.Enabled = false;
			_okButton.Enabled = false;

			resetData();

			// This subscription pairs with the removal in closed, so the handler stays attached
			// only while the dialog is open.
			_extensionData.CoreConnector.OnCoreMessage += coreConnectorOnCoreMessage;
		}

		private void closed(object sender, FormClosedEventArgs e)
		{
			_operationSessionGuid = Guid.Empty;
			_extensionData.CoreConnector.OnCoreMessage -= coreConnectorOnCoreMessage;
			// The index is saved into a static field, so the next instance of the form opens with
			// the same threshold selected.
			_thresoltDefault = _thresoldComboBox.SelectedIndex;
		}

		private void captureButtonClick(object sender, EventArgs e)
		{
			_infoLabel.Text = string.Format(Properties.Resources.FaceCaptureForm_CaptureN, 1);
			_thresoldComboBox.Enabled = false;
			_faceImage.Image = Properties.Resources.Clock_128;
			_faceImage.SizeMode = PictureBoxSizeMode.CenterImage;

			_captureButton.Enabled = false;
			_abortButton.Enabled = true;
			_okButton.Enabled = false;

			// Each attempt gets a new guid, so late replies from an earlier or aborted attempt no
			// longer match and are dropped by the handler.
			_operationSessionGuid = Guid.NewGuid();
			resetData();

			var msg = new Msg(_extensionData.CoreConnector.ReaderCoreType, _extensionData.CoreConnector.ReaderCoreId, Actor.PEXT_FACES_CAPTURE);
			msg.SetParam(Params.operation_session_guid, _operationSessionGuid);
			// The selected item must be a BoxItem<int>, and only its Value is sent as the
			// threshold.
			msg.SetParamInt(Params.threshold, (_thresoldComboBox.SelectedItem as BoxItem<int>).Value);
			_extensionData.CoreConnector.DoReact(msg);
		}

		private void abortButtonClick(object sender, EventArgs e)
		{
			// Abort sends nothing to the core. Clearing the guid is what makes any further replies
			// be ignored.
			_operationSessionGuid = Guid.Empty;
			_infoLabel.Text = string.Empty;
			_deviceLabel.Text = string.Empty;
			_faceImage.Image = Properties.Resources.Cancel_128;
			_faceImage.SizeMode = PictureBoxSizeMode.CenterImage;

			_thresoldComboBox.Enabled = true;
			_captureButton.Enabled = true;
			_abortButton.Enabled = false;
			_okButton.Enabled = false;
		}

		private void okButtonClick(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog, which then runs closed.
			DialogResult = DialogResult.OK;
		}

		private void cancelButtonClick(object sender, EventArgs e)
		{
			_faceImage.Image = Properties.Resources.Cancel_128;
			_faceImage.SizeMode = PictureBoxSizeMode.CenterImage;
			DialogResult = DialogResult.Cancel;
		}

		private void coreConnectorOnCoreMessage(object sender, CoreMessageArgs e)
		{
			// Invoke blocks the connector's calling thread until the lambda has run on the UI
			// thread. While no capture is pending, _operationSessionGuid is Empty, so every
			// message is dropped.
			Invoke(new Action(() =>
			{
				var guid = e.Event.GetParamAsGuid(Params.operation_session_guid);
				if (guid.Equals(Guid.Empty) || !guid.Equals(_operationSessionGuid)) return;

				switch (e.Event.Action)
				{
					case Actor.PEXT_FACES_CAPTURE_SUCCESS:
						captureSuccess(e.Event);
						break;

					case Actor.PEXT_FACES_CAPTURE_PROCESS:
						captureProcess(e.Event);
						break;

					case Actor.PEXT_FACES_CAPTURE_FAIL:
						captureFail(e.Event);
						break;
				}

			}));
		}

		private void captureSuccess(Msg msg)
		{
			_infoLabel.Text = Properties.Resources.FaceCaptureForm_CaptureSuccess;
			_deviceLabel.Text = string.Empty;

			_thresoldComboBox.Enabled = true;
			_captureButton.Enabled = true;
			_abortButton.Enabled = false;
			_okButton.Enabled = true;

			// When the image cannot be turned into a bitmap, a stock success icon is shown
			// instead. The raw string is still stored below.
			var bmp = Utils.StringToBitmap(msg.GetParam(Params.image));
			if (bmp != null)
			{
				_faceImage.Image = bmp;
				_faceImage.SizeMode = PictureBoxSizeMode.Zoom;
			}
			else
			{
				_faceImage.Image = Properties.Resources.Success_128;
				_faceImage.SizeMode = PictureBoxSizeMode.CenterImage;
			}

			_result.IsTemplateEx = msg.GetParamAsBool(Params.is_template_ex);
			_result.ImageData = msg.GetParam(Params.image);
			_result.ImageLen = msg.GetParamAs(Params.image_len, Convert.ToUInt16);

			// Templates are read from indexed keys. For example, a count of 2 reads template.0 and
			// template.1, and these are appended to the lists of the result created when capture
			// started.
			var range = Enumerable.Range(0, msg.GetParamAsInt32(Params.count));
			_result.TemplateData.AddRange(range.Select(i => msg.GetParam($"{Params.template}.{i}")));

			if (_result.IsTemplateEx)
			{
				_result.IRImageData = msg.GetParam("ir_image");
				_result.IRImageLen = msg.GetParamAs("ir_image_len", Convert.ToUInt16);
				// The same index range is reused, so each template gets its matching is_ir byte.
				_result.TemplateIsIR.AddRange(range.Select(i => msg.GetParamAsByte($"{Params.template}.{i}.{Params.is_ir}")));
			}
		}

		private void captureProcess(Msg msg)
		{
			_deviceLabel.Text = msg.GetParam(Params.text);
		}

		private void captureFail(Msg msg)
		{
			_infoLabel.Text = string.Format(Properties.Resources.All_ErrorN, msg.GetParam(Params.error));
			_deviceLabel.Text = string.Empty;

			_thresoldComboBox.Enabled = true;
			_captureButton.Enabled = true;
			_abortButton.Enabled = false;
			_okButton.Enabled = false;
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FaceCaptureForm));
			this._infoIcon = new System.Windows.Forms.PictureBox();
			this._infoLabel = new System.Windows.Forms.Label();
			this._faceImage = new System.Windows.Forms.PictureBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			this._captureButton = new System.Windows.Forms.Button();
			this._thresoldLabel = new System.Windows.Forms.Label();
			this._thresoldComboBox = new System.Windows.Forms.ComboBox();
			this._abortButton = new System.Windows.Forms.Button();
			this._deviceLabel = new System.Windows.Forms.Label();
			this._deviceIcon = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this._infoIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._faceImage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._deviceIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// _infoIcon
			// 
			this._infoIcon.Image = ((System.Drawing.Image)(resources.GetObject("_infoIcon.Image")));
			this._infoIcon.Location = new System.Drawing.Point(12, 12);
			this._infoIcon.Name = "_infoIcon";
			this._infoIcon.Size = new System.Drawing.Size(32, 32);
			this._infoIcon.TabIndex = 13;
			this._infoIcon.TabStop = false;
			// 
			// _infoLabel
			// 
			this._infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._infoLabel.Location = new System.Drawing.Point(50, 12);
			this._infoLabel.Name = "_infoLabel";
			this._infoLabel.Size = new System.Drawing.Size(362, 32);
			this._infoLabel.TabIndex = 12;
			this._infoLabel.Text = "_qualityLabel";
			this._infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _faceImage
			// 
			this._faceImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._faceImage.Image = ((System.Drawing.Image)(resources.GetObject("_faceImage.Image")));
			this._faceImage.Location = new System.Drawing.Point(12, 112);
			this._faceImage.Name = "_faceImage";
			this._faceImage.Size = new System.Drawing.Size(400, 362);
			this._faceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this._faceImage.TabIndex = 14;
			this._faceImage.TabStop = false;
			// 
			// _cancelButton
			// 
			this._cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("_cancelButton.Image")));
			this._cancelButton.Location = new System.Drawing.Point(215, 530);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(197, 44);
			this._cancelButton.TabIndex = 18;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._cancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this.cancelButtonClick);
			// 
			// _okButton
			// 
			this._okButton.Image = ((System.Drawing.Image)(resources.GetObject("_okButton.Image")));
			this._okButton.Location = new System.Drawing.Point(12, 530);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(197, 44);
			this._okButton.TabIndex = 17;
			this._okButton.Text = "OK";
			this._okButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._okButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this.okButtonClick);
			// 
			// _captureButton
			// 
			this._captureButton.Image = ((System.Drawing.Image)(resources.GetObject("_captureButton.Image")));
			this._captureButton.Location = new System.Drawing.Point(12, 480);
			this._captureButton.Name = "_captureButton";
			this._captureButton.Size = new System.Drawing.Size(197, 44);
			this._captureButton.TabIndex = 23;
			this._captureButton.Text = "Start Capturing";
			this._captureButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._captureButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._captureButton.UseVisualStyleBackColor = true;
			this._captureButton.Click += new System.EventHandler(this.captureButtonClick);
			// 
			// _thresoldLabel
			// 
			this._thresoldLabel.Location = new System.Drawing.Point(12, 86);
			this._thresoldLabel.Name = "_thresoldLabel";
			this._thresoldLabel.Size = new System.Drawing.Size(214, 16);
			this._thresoldLabel.TabIndex = 19;
			this._thresoldLabel.Text = "Face Pose Variation";
			this._thresoldLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _thresoldComboBox
			// 
			this._thresoldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._thresoldComboBox.FormattingEnabled = true;
			this._thresoldComboBox.Location = new System.Drawing.Point(232, 85);
			this._thresoldComboBox.Name = "_thresoldComboBox";
			this._thresoldComboBox.Size = new System.Drawing.Size(180, 21);
			this._thresoldComboBox.TabIndex = 20;
			// 
			// _abortButton
			// 
			this._abortButton.Image = ((System.Drawing.Image)(resources.GetObject("_abortButton.Image")));
			this._abortButton.Location = new System.Drawing.Point(215, 480);
			this._abortButton.Name = "_abortButton";
			this._abortButton.Size = new System.Drawing.Size(197, 44);
			this._abortButton.TabIndex = 24;
			this._abortButton.Text = "Abort Capturing";
			this._abortButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this._abortButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this._abortButton.UseVisualStyleBackColor = true;
			this._abortButton.Click += new System.EventHandler(this.abortButtonClick);
			// 
			// _deviceLabel
			// 
			this._deviceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._deviceLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._deviceLabel.Location = new System.Drawing.Point(50, 50);
			this._deviceLabel.Name = "_deviceLabel";
			this._deviceLabel.Size = new System.Drawing.Size(362, 32);
			this._deviceLabel.TabIndex = 31;
			this._deviceLabel.Text = "[Device Info]";
			this._deviceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _deviceIcon
			// 
			this._deviceIcon.Image = ((System.Drawing.Image)(resources.GetObject("_deviceIcon.Image")));
			this._deviceIcon.Location = new System.Drawing.Point(12, 50);
			this._deviceIcon.Name = "_deviceIcon";
			this._deviceIcon.Size = new System.Drawing.Size(32, 32);
			this._deviceIcon.TabIndex = 32;
			this._deviceIcon.TabStop = false;
			// 
			// FaceCaptureForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(424, 586);
			this.Controls.Add(this._deviceLabel);
			this.Controls.Add(this._deviceIcon);
			this.Controls.Add(this._abortButton);
			this.Controls.Add(this._captureButton);
			this.Controls.Add(this._thresoldComboBox);
			this.Controls.Add(this._thresoldLabel);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._faceImage);
			this.Controls.Add(this._infoIcon);
			this.Controls.Add(this._infoLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FaceCaptureForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Torvinix";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.closed);
			this.Shown += new System.EventHandler(this.shown);
			((System.ComponentModel.ISupportInitialize)(this._infoIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._faceImage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._deviceIcon)).EndInit();
			this.ResumeLayout(false);

		}

		#region Controls

		private IContainer components;

		private PictureBox _infoIcon;
		private Label _infoLabel;
		private PictureBox _faceImage;
		private Button _cancelButton;
		private Button _okButton;
		private Button _captureButton;
		private Label _thresoldLabel;
		private ComboBox _thresoldComboBox;
		private Button _abortButton;
		private Label _deviceLabel;
		private PictureBox _deviceIcon;

		#endregion

		/// <summary>
		/// This is shared by all instances and initially selects index 4 of the threshold list.
		/// </summary>
		private static int _thresoltDefault = 4;
		private FaceIntellectData _result;
		private IExtensionData _extensionData;
		/// <summary>
		/// Empty means no capture is pending.
		/// </summary>
		private Guid _operationSessionGuid;
	}
}
