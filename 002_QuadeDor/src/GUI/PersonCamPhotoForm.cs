/*
 * Captures a single still from a live camera feed and lets the user crop it for a person photo.
 * onLoad connects the camera control and reads the crop frame from settings, and once the
 * connection reports state 1 the capture button turns on. Pressing capture raises a request flag
 * that the next video frame consumes: that frame is decoded, rotated or flipped, shaded outside
 * the crop frame and shown in the preview. Saving returns either the whole image or only the crop
 * frame region as CapturedImage, and closing unhooks the camera events before disconnecting.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;
using Settings = QuadeDor.account_manager_run.Properties.Settings;
using QuadeDor.GUI.Crop;
using CamMonitorNativeLibrary;

namespace QuadeDor.GUI
{
	internal class PersonCamPhotoForm : ColorizedForm
	{
		private Image _image;
		private AutoCropConfiguration _configuration;
		/// <summary>
		/// Raised by onCapture and cleared by onVideoFrame, which hands its UI work to Invoke, so
		/// the flag is volatile.
		/// </summary>
		private volatile bool _captureRequest;
		private int _camCompression;
		private String _camHost;
		private int _camId;
		private int _camStream;

		private System.ComponentModel.IContainer components;
		private CamMonitorControl camMonitor;
		private PictureBox personPhoto;
		private Button saveButton;
		private Button cancelButton;
		private Panel buttonsPanel;
		private Button captureButton;
		private GroupBox captureParamsGroup;
		private Label rotateFlipOptions;
		private ComboBox rotateFlipOptionsCombo;
		private CheckBox titleOptionCheck;
		private TableLayoutPanel camPhotoLayout;

		internal Image CapturedImage { get; private set; }

		internal PersonCamPhotoForm(QuadeDor.Objects.CamOptionsArgs.CamOption option)
		{
			CapturedImage = null;
			_captureRequest = false;
			_camCompression = option.Compress;
			_camHost = option.Address;
			_camId = option.CoreId;
			_camStream = option.Stream;
			InitializeComponent();
			camMonitor.CamMenuOptions = 3;
			camMonitor.CamButtonsOptions = 14;
		}

		/// <summary>
		/// Handlers are removed before Disconnect so no frame or state event reaches the form while
		/// the camera control is torn down.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Unsubscribe event for receiving video frames.
			camMonitor.OnCameraSetup -= new _DCamMonitorEvents_OnCameraSetupEventHandler(camMonitor_OnCameraSetup);
			camMonitor.OnVideoFrame -= onVideoFrame;
			camMonitor.OnConnectStateChanged -= new _DCamMonitorEvents_OnConnectStateChangedEventHandler(CamMonitor_OnConnectStateChanged);
			camMonitor.Disconnect();
			camMonitor.Dispose();
			base.OnClosing(e);
		}

		private void onSave(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			// An empty frame means no crop is configured, so the captured image itself is handed
			// over without a copy.
			if (_configuration.Frame.Size.IsEmpty) {
				CapturedImage = _image;
				return;
			}
			// Copies only the frame region: a frame at (100, 50) sized 200x250 gives a 200x250
			// bitmap holding source pixels x 100-299, y 50-299.
			CapturedImage = new Bitmap(_configuration.Frame.Width, _configuration.Frame.Height);
			using (Graphics graphics = Graphics.FromImage(CapturedImage)) {
				graphics.DrawImage(_image, new Rectangle(Point.Empty, _configuration.Frame.Size), _configuration.Frame, GraphicsUnit.Pixel);
				graphics.Flush();
			}
		}

		private void onCapture(object sender, EventArgs e)
		{
			// A request that is already pending is not repeated; the next frame will serve it.
			if (_captureRequest) {
				return;
			}
			// Bit 1 is always passed and the title check adds bit 4; the options are set before
			// the flag is raised.
			camMonitor.SetCallBackOptions(_camId, 1 | (titleOptionCheck.Checked ? 4 : 0));
			_captureRequest = true;
		}

		private void onCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void refreshPersonPhoto()
		{
			personPhoto.Image = _image;
			saveButton.Enabled = _image != null;
		}

		private void onVideoFrame(object sender, _DCamMonitorEvents_OnVideoFrameEvent e)
		{
			// Only one frame per capture request is kept; clearing the flag makes later frames
			// pass through untouched.
			if (_captureRequest == false) {
				return;
			}
			_captureRequest = false;
			Image image = Image.FromStream(new MemoryStream(e.frame as byte[]));
			// The combo index is cast straight to RotateFlipType, so the order of the eight items
			// must match that enum.
			image.RotateFlip((RotateFlipType)rotateFlipOptionsCombo.SelectedIndex);
			drawFrame(image);
			// The swap and preview update run on the UI thread, and the old image is disposed only
			// after the PictureBox points at the new one.
			Invoke(new Action(() => {
				Image previous = _image;
				_image = image;
				refreshPersonPhoto();
				if (previous != null) {
					previous.Dispose();
				}
			}));
		}

		private void onLoad(object sender, EventArgs e)
		{
			// call default connection to cam
			camMonitor.Connect(_camHost, String.Empty, String.Empty, String.Empty, 0);
			_configuration = AutoCropConfiguration.Parse(Settings.Default.AutoCropFrame);
		}

		private void drawFrame(Image image)
		{
			// No overlay is drawn unless the configured frame fits the image size.
			if (_configuration.IsValidFor(image.Size) == false) {
				return;
			}
			using (Graphics graphics = Graphics.FromImage(image)) {
				GraphicsPath innerFrame = new GraphicsPath();
				innerFrame.AddRectangle(_configuration.Frame);
				graphics.DrawPath(new Pen(Color.Black, 2f), innerFrame);
				GraphicsPath outterFrame = new GraphicsPath();
				outterFrame.AddRectangle(new Rectangle(Point.Empty, image.Size));
				// With the inner rectangle added to the outer one, the default alternate fill mode
				// leaves the frame interior clear, so only the area around it is shaded with
				// half-transparent black.
				outterFrame.AddPath(innerFrame, false);
				graphics.FillPath(new SolidBrush(Color.FromArgb(127, Color.Black)), outterFrame);
				graphics.Flush();
			}
		}

		private void camMonitor_OnCameraSetup(object sender, _DCamMonitorEvents_OnCameraSetupEvent e)
		{
			// Setup is allowed only for the camera this form was opened for.
			e.canSetup = (e.camId == _camId) ? 1 : 0;
		}

		private void CamMonitor_OnConnectStateChanged(object sender, _DCamMonitorEvents_OnConnectStateChangedEvent e)
		{
			// Capture stays disabled until the control reports state 1.
			if (e.state == 1) {
				captureButton.Enabled = true;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null)){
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonCamPhotoForm));
			camMonitor = new CamMonitorNativeLibrary.CamMonitorControl();
			personPhoto = new PictureBox();
			saveButton = new ColorizedButton();
			cancelButton = new ColorizedButton();
			buttonsPanel = new Panel();
			captureParamsGroup = new ColorizedGroupBox();
			titleOptionCheck = new CheckBox();
			rotateFlipOptions = new Label();
			rotateFlipOptionsCombo = new ComboBox();
			captureButton = new ColorizedButton();
			camPhotoLayout = new TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(personPhoto)).BeginInit();
			buttonsPanel.SuspendLayout();
			captureParamsGroup.SuspendLayout();
			camPhotoLayout.SuspendLayout();
			SuspendLayout();
			// 
			// camMonitor
			// 
			camMonitor.BackColor = Color.LightSteelBlue;
			camMonitor.CamButtonsOptions = 0;
			camMonitor.CamMenuOptions = 0;
			camMonitor.CamMenuProcessingOptions = 0;
			camMonitor.KeysOptions = 0;
			camMonitor.Location = new Point(1, 1);
			camMonitor.MainPanelOptions = 0;
			camMonitor.Name = "camMonitor";
			camMonitor.OverlayMode = 0;
			camMonitor.RestoreModeTimeout = ((uint)(0u));
			camMonitor.Size = new Size(268, 201);
			camMonitor.TabIndex = 0;
			camMonitor.OnConnectStateChanged += new _DCamMonitorEvents_OnConnectStateChangedEventHandler(CamMonitor_OnConnectStateChanged);
			camMonitor.OnCameraSetup += new _DCamMonitorEvents_OnCameraSetupEventHandler(camMonitor_OnCameraSetup);
			camMonitor.OnVideoFrame += onVideoFrame;
			// 
			// personPhoto
			// 
			personPhoto.BorderStyle = BorderStyle.FixedSingle;
			personPhoto.Dock = DockStyle.Fill;
			personPhoto.Image = global::QuadeDor.account_manager_run.Properties.Resources.person_default_photo;
			personPhoto.Location = new Point(271, 1);
			personPhoto.Margin = new Padding(1);
			personPhoto.Name = "personPhoto";
			personPhoto.Size = new Size(268, 201);
			personPhoto.SizeMode = PictureBoxSizeMode.Zoom;
			personPhoto.TabIndex = 0;
			personPhoto.TabStop = false;
			// 
			// saveButton
			// 
			saveButton.Enabled = false;
			saveButton.Location = new Point(455, 44);
			saveButton.Name = "saveButton";
			saveButton.Size = new Size(75, 24);
			saveButton.TabIndex = 1;
			saveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
			saveButton.UseVisualStyleBackColor = true;
			saveButton.Click += onSave;
			// 
			// cancelButton
			// 
			cancelButton.Location = new Point(455, 74);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(75, 24);
			cancelButton.TabIndex = 2;
			cancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += onCancel;
			// 
			// buttonsPanel
			// 
			camPhotoLayout.SetColumnSpan(buttonsPanel, 2);
			buttonsPanel.Controls.Add(cancelButton);
			buttonsPanel.Controls.Add(captureParamsGroup);
			buttonsPanel.Controls.Add(saveButton);
			buttonsPanel.Controls.Add(captureButton);
			buttonsPanel.Dock = DockStyle.Fill;
			buttonsPanel.Location = new Point(1, 204);
			buttonsPanel.Margin = new Padding(1);
			buttonsPanel.Name = "buttonsPanel";
			buttonsPanel.Size = new Size(538, 108);
			buttonsPanel.TabIndex = 3;
			// 
			// captureParamsGroup
			// 
			captureParamsGroup.Controls.Add(titleOptionCheck);
			captureParamsGroup.Controls.Add(rotateFlipOptions);
			captureParamsGroup.Controls.Add(rotateFlipOptionsCombo);
			captureParamsGroup.Location = new Point(179, 3);
			captureParamsGroup.Name = "captureParamsGroup";
			captureParamsGroup.Size = new Size(270, 100);
			captureParamsGroup.TabIndex = 5;
			captureParamsGroup.TabStop = false;
			captureParamsGroup.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormCaptureParameters;
			// 
			// titleOptionCheck
			// 
			titleOptionCheck.CheckAlign = ContentAlignment.MiddleRight;
			titleOptionCheck.Location = new Point(9, 65);
			titleOptionCheck.Name = "titleOptionCheck";
			titleOptionCheck.Size = new Size(255, 30);
			titleOptionCheck.TabIndex = 2;
			titleOptionCheck.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform9;
			titleOptionCheck.TextAlign = ContentAlignment.MiddleRight;
			titleOptionCheck.UseVisualStyleBackColor = true;
			// 
			// rotateFlipOptions
			// 
			rotateFlipOptions.AutoSize = true;
			rotateFlipOptions.Location = new Point(6, 22);
			rotateFlipOptions.Name = "rotateFlipOptions";
			rotateFlipOptions.Size = new Size(214, 13);
			rotateFlipOptions.TabIndex = 1;
			rotateFlipOptions.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform8;
			// 
			// rotateFlipOptionsCombo
			// 
			rotateFlipOptionsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			rotateFlipOptionsCombo.FormattingEnabled = true;
			rotateFlipOptionsCombo.Items.AddRange(new Object[] {
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform0,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform1,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform2,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform3,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform4,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform5,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform6,
			global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormTransform7});
			rotateFlipOptionsCombo.Location = new Point(9, 38);
			rotateFlipOptionsCombo.Name = "rotateFlipOptionsCombo";
			rotateFlipOptionsCombo.Size = new Size(255, 21);
			rotateFlipOptionsCombo.TabIndex = 0;
			rotateFlipOptionsCombo.SelectedIndex = 0;
			// 
			// captureButton
			// 
			captureButton.Enabled = false;
			captureButton.Location = new Point(455, 14);
			captureButton.Name = "captureButton";
			captureButton.Size = new Size(75, 24);
			captureButton.TabIndex = 3;
			captureButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormCapture;
			captureButton.UseVisualStyleBackColor = true;
			captureButton.Click += onCapture;
			// 
			// camPhotoLayout
			// 
			camPhotoLayout.ColumnCount = 2;
			camPhotoLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			camPhotoLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
			camPhotoLayout.Controls.Add(personPhoto, 1, 0);
			camPhotoLayout.Controls.Add(camMonitor, 0, 0);
			camPhotoLayout.Controls.Add(buttonsPanel, 0, 1);
			camPhotoLayout.Dock = DockStyle.Fill;
			camPhotoLayout.Location = new Point(0, 0);
			camPhotoLayout.Margin = new Padding(0);
			camPhotoLayout.Name = "camPhotoLayout";
			camPhotoLayout.RowCount = 2;
			camPhotoLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			camPhotoLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			camPhotoLayout.Size = new Size(540, 313);
			camPhotoLayout.TabIndex = 4;
			// 
			// PersonCamPhotoForm
			// 
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(540, 313);
			Controls.Add(camPhotoLayout);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PersonCamPhotoForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICamFormCaption;
			Load += onLoad;
			((System.ComponentModel.ISupportInitialize)(personPhoto)).EndInit();
			buttonsPanel.ResumeLayout(false);
			captureParamsGroup.ResumeLayout(false);
			captureParamsGroup.PerformLayout();
			camPhotoLayout.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
