/*
 * Runs a dialog that captures fingerprints twice and then requests verification, all through
 * reader core messages. Clicking capture makes a fresh session GUID and sends a capture request.
 * Core replies are moved onto the UI thread and dropped unless they carry that GUID. The first
 * success builds one item control per reported finger and at once requests the second pass. The
 * second success fills the same items by position and sends both templates for verification, and
 * verification success enables OK. The core handler is attached in OnShown and detached in
 * OnClosed, and GetData yields the items marked IsAdd.
 */
using SolveTra.Params.Base;
using System;
using System.Collections.Generic;
using System.Linq;

using AM.Extension.Event;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using SolveTra.Base.Forms;
using SolveTra.Fingerprints.Data;
using SolveTra.Fingerprints.Intellect;
using SolveTra.Person;

using SolveTra.Properties;

namespace SolveTra.Fingerprints.Forms {

    public class FingerprintCaptureForm
        : System.Windows.Forms.Form {

        /// <summary>
        /// These combo selection indexes are static fields, so every instance shares them. OnClosed
        /// stores the current choices and the next OnShown restores them, starting from the second
        /// quality entry and the first mode entry.
        /// </summary>
        private static int         _captureModeDefault     = 0;
        private static int         _qualityDefault         = 1;

        /// <summary>
        /// This is the number of capture passes per run. Once _captureIndex reaches it, further
        /// capture success messages are ignored.
        /// </summary>
        private const int          CAPTURE_COUNT           = 2;

        private IExtensionData     _extensionData;
        /// <summary>
        /// Empty means no run is active. The core handler drops any message whose GUID is empty or
        /// differs, so clearing this field is how abort, failure and completion cut off late
        /// replies.
        /// </summary>
        private System.Guid        _operationSessionGuid;
        /// <summary>
        /// Pass counter for the current run: 0 while waiting for the first capture, 1 for the
        /// second, and 2 once verification has been requested.
        /// </summary>
        private int                _captureIndex;

        private System.ComponentModel.IContainer components;

        #region Конструктор
        /// <summary>
        /// Controls are created and localized before the argument check, so a null argument throws
        /// only after the designer setup has run. No core subscription happens here; that waits for
        /// OnShown.
        /// </summary>
        public FingerprintCaptureForm(IExtensionData extentionData) {
            InitializeComponent();
            loacalization();

            if (extentionData == null)
                throw new System.ArgumentNullException(nameof(extentionData));
            _extensionData = extentionData;
            _operationSessionGuid = System.Guid.Empty;
            _captureIndex = 0;
        }
        #endregion

        #region Локализация контрола
        private void loacalization() {
            Icon                            = Properties.Resources.Torvinix_32_icon;
            Text                            = Properties.Resources.FingerprintCaptureForm_Caption;

            _captureModeLabel.Text          = Properties.Resources.FingerprintCaptureForm_Mode;
            // The bound items must be BoxItem<FingerprintIntellectCaptureMode>, because every
            // capture request casts SelectedItem to that type and reads its Value. Any other item
            // type makes the cast null and the Value read throw.
            _captureModeComboBox.DataSource = FingerprintResourcesHelper.IntellectCaptureModeList;

            _qualityLabel.Text              = Properties.Resources.FingerprintCaptureForm_Quality;
            // The items must be BoxItem<int>, because their Value is the quality sent to the core
            // and handed to every item control.
            _qualityComboBox.DataSource     = FingerprintResourcesHelper.QualityList;
            
            _captureButton.Text             = Properties.Resources.FingerprintCaptureForm_StartCapturing;
            _abortButton.Text               = Properties.Resources.All_Abort;
            
            _okButton.Text                   = Properties.Resources.All_Ok;
            _cancelButton.Text              = Properties.Resources.All_Cancel;
        }
        #endregion

        #region Работа с данными
        /// <summary>
        /// Every child of the list is cast to FingerprintCaptureItemControl, so the list must hold
        /// nothing else. Only items whose IsAdd is set are kept, and the method returns the data
        /// each one reports. Before the first capture success of a run the result is empty.
        /// </summary>
        public List<FingerprintData> GetData() {
            return _fingerprintDataListView.Controls.Cast<FingerprintCaptureItemControl>().
                Where(x => x.IsAdd).Select(x => x.GetValue()).ToList();
        }
        #endregion

        #region Переопределенные методы формы
        /// <summary>
        /// Each time the form is shown, it resets the run state, restores the saved combo choices
        /// and leaves only capture enabled, then subscribes to core messages. The saved indexes can
        /// be applied here because the combos got their DataSource in the constructor.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            _operationSessionGuid = System.Guid.Empty;
            _captureIndex = 0;
            _infoLabel.Text = Properties.Resources.FingerprintCaptureForm_WaitingAction;
            _deviceLabel.Text = string.Empty;
            _qualityComboBox.SelectedIndex = _qualityDefault;
            _captureModeComboBox.SelectedIndex = _captureModeDefault;

            _captureButton.Enabled = true;
            _abortButton.Enabled = false;

            _okButton.Enabled = false;

            _extensionData.CoreConnector.OnCoreMessage += coreConnectorOnCoreMessage;
        }
        /// <summary>
        /// Unsubscribing here means a closed form no longer receives core messages. The saved combo
        /// indexes become the defaults for the next instance.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            
            _operationSessionGuid = System.Guid.Empty;
            _captureIndex = 0;
            _extensionData.CoreConnector.OnCoreMessage -= coreConnectorOnCoreMessage;

            _qualityDefault = _qualityComboBox.SelectedIndex;
            _captureModeDefault = _captureModeComboBox.SelectedIndex;
            base.OnClosed(e);
        }
        #endregion

        #region События контролов
        /// <summary>
        /// Starts a new run, and the fresh GUID makes replies from any earlier run fail the session
        /// check. The combos are locked because the second capture request reads them again and
        /// must match the first. The previous run's item controls are removed from the last one
        /// back.
        /// </summary>
        private void captureButtonClick(object sender, EventArgs e) {
            _operationSessionGuid = System.Guid.NewGuid();
            _captureIndex = 0;
            _infoLabel.Text = string.Format(
                Properties.Resources.FingerprintCaptureForm_CaptureN, _captureIndex + 1);
            _deviceLabel.Text = string.Empty;

            _qualityComboBox.Enabled = false;
            _captureModeComboBox.Enabled = false;
            while (_fingerprintDataListView.Controls.Count > 0)
                _fingerprintDataListView.Controls.RemoveAt(_fingerprintDataListView.Controls.Count - 1);

            _captureButton.Enabled = false;
            _abortButton.Enabled = true;

            _okButton.Enabled = false;
            // The request carries the session GUID, the selected quality value and the capture
            // mode as an int. Replies come back through coreConnectorOnCoreMessage.
            Msg msg = new Msg(_extensionData.CoreConnector.ReaderCoreType, _extensionData.CoreConnector.ReaderCoreId,
                "PEXT_FINGERPRINTS_CAPTURE");
            msg.SetParam("operation_session_guid", _operationSessionGuid);
            msg.SetParamInt("quality", (_qualityComboBox.SelectedItem as BoxItem<int>).Value);
            msg.SetParamInt("capture_mode", (int)(_captureModeComboBox.SelectedItem as BoxItem<FingerprintIntellectCaptureMode>).Value);
            _extensionData.CoreConnector.DoReact(msg);
        }
        /// <summary>
        /// Aborting only resets local state and sends nothing to the core. With the GUID cleared,
        /// any reply still on its way is dropped, while item controls already added stay in the
        /// list.
        /// </summary>
        private void abortButtonClick(object sender, EventArgs e) {
            _operationSessionGuid = System.Guid.Empty;
            _captureIndex = 0;
            _infoLabel.Text = Properties.Resources.FingerprintCaptureForm_WaitingAction;
            _deviceLabel.Text = string.Empty;

            _qualityComboBox.Enabled = true;
            _captureModeComboBox.Enabled = true;

            _captureButton.Enabled = true;
            _abortButton.Enabled = false;

            _okButton.Enabled = false;
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog and becomes the value ShowDialog returns.
        /// OK is enabled only in verificationSuccess.
        /// </summary>
        private void okButtonClick(object sender, EventArgs e) {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        private void cancelButtonClick(object sender, EventArgs e) {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        #endregion

        #region Обработки сообщений ядра
        /// <summary>
        /// The connector may raise this on another thread, so the body runs through Invoke on the
        /// UI thread and the caller waits until it finishes. Actions not listed in the switch are
        /// ignored, as are messages for other sessions.
        /// </summary>
        private void coreConnectorOnCoreMessage(object sender, CoreMessageArgs e) {
            Invoke(new System.Action(() => {
                System.Guid operationSessionGuid = e.Event.GetParamAsGuid("operation_session_guid");
                if (operationSessionGuid.Equals(System.Guid.Empty) || !operationSessionGuid.Equals(_operationSessionGuid))
                    return;

                switch (e.Event.Action) {
                    case "PEXT_FINGERPRINTS_CAPTURE_PROCESS":
                        captureProcess(e.Event);
                        break;
                    case "PEXT_FINGERPRINTS_CAPTURE_SUCCESS":
                        captureSuccess(e.Event);
                        break;
                    case "PEXT_FINGERPRINTS_CAPTURE_FAIL":
                        captureFail(e.Event);
                        break;

                    case "PEXT_FINGERPRINTS_VERIFICATION_SUCCESS":
                        verificationSuccess(e.Event);
                        break;
                    case "PEXT_FINGERPRINTS_VERIFICATION_FAIL":
                        verificationFail(e.Event);
                        break;
                }
            }));
        }

        #region Обработки захвата
        /// <summary>
        /// Shows the device's progress text while a pass is running.
        /// </summary>
        private void captureProcess(Msg msg) {
            _deviceLabel.Text       = msg.GetParam("text");
        }
        /// <summary>
        /// Example: a first success with count 3 creates three items holding Template1, Image1 and
        /// Quality1, moves _captureIndex to 1, shows the text for capture 2 and sends the second
        /// request under the same GUID. A second success must also report 3; it fills Template2,
        /// Image2 and Quality2 by position, moves _captureIndex to 2 and sends verification. Any
        /// later success is stopped by the guard at the top.
        /// </summary>
        private void captureSuccess(Msg msg) {
            if (_captureIndex >= CAPTURE_COUNT)
                return;
            switch(_captureIndex) {
                case 0:
                    // Layout is suspended while the item controls are added in a batch and resumed
                    // afterwards. A count of 0 adds no items but still moves on to the second
                    // pass.
                    _fingerprintDataListView.SuspendLayout();
                    {
                        int count = msg.GetParamAsInt32("count");
                        for (int i = 0; i < count; ++i) {
                            FingerprintData fingerprintData = new FingerprintData();
                            fingerprintData.Guid        = System.Guid.NewGuid();
                            // Each finger's values use the key with its index appended, as in
                            // finger_type.0, template.0 and image.0, and each finger gets a new
                            // GUID.
                            fingerprintData.FingerType  = (FingerprintIntellectFingerTypes)msg.GetParamAsInt32(string.Format("finger_type.{0}", i));
                            fingerprintData.Template1   = msg.GetParam(string.Format("template.{0}", i)).StringToByteArray();
                            fingerprintData.Image1      = msg.GetParam(string.Format("image.{0}", i)).StringToBitmap();
                            fingerprintData.HasQuality1 = msg.GetParamAsBool(string.Format("has_quality.{0}", i));
                            fingerprintData.Quality1    = msg.GetParamAsInt32(string.Format("quality.{0}", i));
                            
                            FingerprintCaptureItemControl fingerprintCaptureItemControl = new FingerprintCaptureItemControl();
                            // The selected quality value is passed to the item control together
                            // with the data.
                            fingerprintCaptureItemControl.SetValue(fingerprintData, (_qualityComboBox.SelectedItem as BoxItem<int>).Value);
                            _fingerprintDataListView.Controls.Add(fingerprintCaptureItemControl);
                        }
                    }
                    _fingerprintDataListView.ResumeLayout();
                    _captureIndex++;
                    _infoLabel.Text = string.Format(
                        Properties.Resources.FingerprintCaptureForm_CaptureN, _captureIndex + 1);
                    _deviceLabel.Text = string.Empty;

                    // Посылка на захват 2
                    {
                        // This is the same request the capture button sends, and reusing the run's
                        // GUID lets the second reply pass the session check.
                        Msg captureMsg = new Msg(_extensionData.CoreConnector.ReaderCoreType, _extensionData.CoreConnector.ReaderCoreId,
                            "PEXT_FINGERPRINTS_CAPTURE");
                        captureMsg.SetParam("operation_session_guid", _operationSessionGuid);
                        captureMsg.SetParamInt("quality", (_qualityComboBox.SelectedItem as BoxItem<int>).Value);
                        captureMsg.SetParamInt("capture_mode", (int)(_captureModeComboBox.SelectedItem as BoxItem<FingerprintIntellectCaptureMode>).Value);
                        _extensionData.CoreConnector.DoReact(captureMsg);
                    }
                    break;
                case 1:
                    {
                        int count = msg.GetParamAsInt32("count");
                        // Items are paired with the second pass by position, so a different finger
                        // count cannot be merged. The run is ended by clearing the GUID and the
                        // inputs are re-enabled, while OK stays disabled.
                        if (_fingerprintDataListView.Controls.Count != count) {
                            _operationSessionGuid = System.Guid.Empty;
                            _infoLabel.Text = Properties.Resources.All_DataCorrupt;
                            _deviceLabel.Text = string.Empty;

                            _qualityComboBox.Enabled = true;
                            _captureModeComboBox.Enabled = true;

                            _captureButton.Enabled = true;
                            _abortButton.Enabled = false;
                            _cancelButton.Enabled = true;
                            break;
                        }
                        // Finger i of the second pass is merged into item i of the first, and the
                        // updated data is written back through SetValue.
                        for (int i = 0; i < count; ++i) {
                            FingerprintCaptureItemControl fingerprintCaptureItemControl =
                                _fingerprintDataListView.Controls[i] as FingerprintCaptureItemControl;
                            FingerprintData fingerprintData = fingerprintCaptureItemControl.GetValue();

                            fingerprintData.Template2   = msg.GetParam(string.Format("template.{0}", i)).StringToByteArray();
                            fingerprintData.Image2      = msg.GetParam(string.Format("image.{0}", i)).StringToBitmap();
                            fingerprintData.HasQuality2 = msg.GetParamAsBool(string.Format("has_quality.{0}", i));
                            fingerprintData.Quality2    = msg.GetParamAsInt32(string.Format("quality.{0}", i));

                            fingerprintCaptureItemControl.SetValue(fingerprintData, (_qualityComboBox.SelectedItem as BoxItem<int>).Value);
                        }
                        _captureIndex++;
                        _infoLabel.Text = Properties.Resources.FingerprintCaptureForm_Verification;
                        _deviceLabel.Text = string.Empty;

                        // The verification request holds count plus, for each item in list order,
                        // template1.i and template2.i serialized with ByteArrayToString, all under
                        // the run's GUID.
                        Msg verificationMsg = new Msg(_extensionData.CoreConnector.ReaderCoreType,
                            _extensionData.CoreConnector.ReaderCoreId, "PEXT_FINGERPRINTS_VERIFICATION");
                        verificationMsg.SetParam("operation_session_guid", _operationSessionGuid);
                        verificationMsg.SetParamInt("count", _fingerprintDataListView.Controls.Count);
                        for (int i = 0; i < _fingerprintDataListView.Controls.Count; ++i) {
                            FingerprintData fingerprintData =
                                (_fingerprintDataListView.Controls[i] as FingerprintCaptureItemControl).GetValue();
                            verificationMsg.SetParam(string.Format("template1.{0}", i), fingerprintData.Template1.ByteArrayToString());
                            verificationMsg.SetParam(string.Format("template2.{0}", i), fingerprintData.Template2.ByteArrayToString());
                        }
                        _extensionData.CoreConnector.DoReact(verificationMsg);
                    }
                    break;
            }
        }
        /// <summary>
        /// Ends the run on a capture error from either pass and shows the core's error text. OK
        /// keeps the disabled state set when the run started, and _captureIndex is reset only by
        /// the next capture click.
        /// </summary>
        private void captureFail(Msg msg) {
            _operationSessionGuid = System.Guid.Empty;
            _infoLabel.Text = string.Format(Properties.Resources.All_ErrorN, msg.GetParam("error"));
            _deviceLabel.Text = string.Empty;

            _qualityComboBox.Enabled = true;
            _captureModeComboBox.Enabled = true;

            _captureButton.Enabled = true;
            _abortButton.Enabled = false;
            _cancelButton.Enabled = true;
        }
        #endregion
        #region Обработки верификации
        /// <summary>
        /// Ends the run and enables OK. It then copies each finger's result into its item by
        /// position from has_match_result.i, match_result.i, has_match_score.i and match_score.i,
        /// converting the score with Convert.ToSingle.
        /// </summary>
        private void verificationSuccess(Msg msg) {
            _operationSessionGuid = System.Guid.Empty;
            _infoLabel.Text = Properties.Resources.FingerprintCaptureForm_CaptureSuccess;
            _deviceLabel.Text = string.Empty;

            _qualityComboBox.Enabled = true;
            _captureModeComboBox.Enabled = true;

            _captureButton.Enabled = true;
            _abortButton.Enabled = false;
            _okButton.Enabled = true;
            _cancelButton.Enabled = true;

            int count = msg.GetParamAsInt32("count");
            if (_fingerprintDataListView.Controls.Count != count) {
                _infoLabel.Text = Properties.Resources.All_DataCorrupt;
                return;
            }
            for (int i = 0; i < count; ++i) {
                FingerprintCaptureItemControl fingerprintCaptureItemControl =
                                _fingerprintDataListView.Controls[i] as FingerprintCaptureItemControl;
                FingerprintData fingerprintData = fingerprintCaptureItemControl.GetValue();
                
                fingerprintData.HasMatching         = msg.GetParamAsBool(string.Format("has_match_result.{0}", i));
                fingerprintData.Matching            = msg.GetParamAsBool(string.Format("match_result.{0}", i));

                fingerprintData.HasMatchingScore    = msg.GetParamAsBool(string.Format("has_match_score.{0}", i));
                fingerprintData.MatchingScore       = msg.GetParamAs<float>(string.Format("match_score.{0}", i), System.Convert.ToSingle);

                fingerprintCaptureItemControl.SetValue(fingerprintData, (_qualityComboBox.SelectedItem as BoxItem<int>).Value);
            }
        }
        /// <summary>
        /// Ends the run on a verification error and disables OK so the captured items cannot be
        /// accepted. The items stay in the list until the next capture click.
        /// </summary>
        private void verificationFail(Msg msg) {
            _operationSessionGuid = System.Guid.Empty;
            _infoLabel.Text = string.Format(Properties.Resources.All_ErrorN, msg.GetParam("error"));
            _deviceLabel.Text = string.Empty;

            _qualityComboBox.Enabled = true;
            _captureModeComboBox.Enabled = true;

            _captureButton.Enabled = true;
            _abortButton.Enabled = false;

            _okButton.Enabled = false;
        }
        #endregion
        #endregion

        #region Освобождение неуправляемых ресурсов
        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            // The designer component container is disposed only on explicit disposal, not from a
            // finalizer, and the base form then disposes its controls.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Инициализация компонентов
        /// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FingerprintCaptureForm));
            this._infoIcon = new System.Windows.Forms.PictureBox();
            this._infoLabel = new System.Windows.Forms.Label();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._qualityLabel = new System.Windows.Forms.Label();
            this._qualityComboBox = new System.Windows.Forms.ComboBox();
            this._captureButton = new System.Windows.Forms.Button();
            this._abortButton = new System.Windows.Forms.Button();
            this._captureModeComboBox = new System.Windows.Forms.ComboBox();
            this._captureModeLabel = new System.Windows.Forms.Label();
            this._deviceIcon = new System.Windows.Forms.PictureBox();
            this._deviceLabel = new System.Windows.Forms.Label();
            this._fingerprintDataListView = new SolveTra.Base.Forms.ListControls();
            ((System.ComponentModel.ISupportInitialize)(this._infoIcon)).BeginInit();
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
            this._infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._infoLabel.Location = new System.Drawing.Point(50, 12);
            this._infoLabel.Name = "_infoLabel";
            this._infoLabel.Size = new System.Drawing.Size(322, 32);
            this._infoLabel.TabIndex = 1;
            this._infoLabel.Text = "[Info]";
            this._infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("_cancelButton.Image")));
            this._cancelButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._cancelButton.Location = new System.Drawing.Point(195, 506);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(177, 44);
            this._cancelButton.TabIndex = 13;
            this._cancelButton.Text = "[Cancel]";
            this._cancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.cancelButtonClick);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Image = ((System.Drawing.Image)(resources.GetObject("_okButton.Image")));
            this._okButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._okButton.Location = new System.Drawing.Point(12, 506);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(177, 44);
            this._okButton.TabIndex = 12;
            this._okButton.Text = "[OK]";
            this._okButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.okButtonClick);
            // 
            // _qualityLabel
            // 
            this._qualityLabel.Location = new System.Drawing.Point(15, 115);
            this._qualityLabel.Name = "_qualityLabel";
            this._qualityLabel.Size = new System.Drawing.Size(177, 13);
            this._qualityLabel.TabIndex = 5;
            this._qualityLabel.Text = "[Quality:]";
            this._qualityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _qualityComboBox
            // 
            this._qualityComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._qualityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._qualityComboBox.FormattingEnabled = true;
            this._qualityComboBox.Location = new System.Drawing.Point(195, 112);
            this._qualityComboBox.Name = "_qualityComboBox";
            this._qualityComboBox.Size = new System.Drawing.Size(177, 21);
            this._qualityComboBox.TabIndex = 6;
            // 
            // _captureButton
            // 
            this._captureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._captureButton.Image = ((System.Drawing.Image)(resources.GetObject("_captureButton.Image")));
            this._captureButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._captureButton.Location = new System.Drawing.Point(12, 456);
            this._captureButton.Name = "_captureButton";
            this._captureButton.Size = new System.Drawing.Size(177, 44);
            this._captureButton.TabIndex = 10;
            this._captureButton.Text = "[Start Capturing]";
            this._captureButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._captureButton.UseVisualStyleBackColor = true;
            this._captureButton.Click += new System.EventHandler(this.captureButtonClick);
            // 
            // _abortButton
            // 
            this._abortButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._abortButton.Image = ((System.Drawing.Image)(resources.GetObject("_abortButton.Image")));
            this._abortButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._abortButton.Location = new System.Drawing.Point(195, 456);
            this._abortButton.Name = "_abortButton";
            this._abortButton.Size = new System.Drawing.Size(177, 44);
            this._abortButton.TabIndex = 11;
            this._abortButton.Text = "[Abort Capturing]";
            this._abortButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._abortButton.UseVisualStyleBackColor = true;
            this._abortButton.Click += new System.EventHandler(this.abortButtonClick);
            // 
            // _captureModeComboBox
            // 
            this._captureModeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._captureModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._captureModeComboBox.FormattingEnabled = true;
            this._captureModeComboBox.Location = new System.Drawing.Point(195, 85);
            this._captureModeComboBox.Name = "_captureModeComboBox";
            this._captureModeComboBox.Size = new System.Drawing.Size(177, 21);
            this._captureModeComboBox.TabIndex = 4;
            // 
            // _captureModeLabel
            // 
            this._captureModeLabel.Location = new System.Drawing.Point(15, 88);
            this._captureModeLabel.Name = "_captureModeLabel";
            this._captureModeLabel.Size = new System.Drawing.Size(174, 13);
            this._captureModeLabel.TabIndex = 3;
            this._captureModeLabel.Text = "[Mode:]";
            this._captureModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _deviceIcon
            // 
            this._deviceIcon.Image = ((System.Drawing.Image)(resources.GetObject("_deviceIcon.Image")));
            this._deviceIcon.Location = new System.Drawing.Point(12, 50);
            this._deviceIcon.Name = "_deviceIcon";
            this._deviceIcon.Size = new System.Drawing.Size(32, 32);
            this._deviceIcon.TabIndex = 30;
            this._deviceIcon.TabStop = false;
            // 
            // _deviceLabel
            // 
            this._deviceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._deviceLabel.Location = new System.Drawing.Point(50, 50);
            this._deviceLabel.Name = "_deviceLabel";
            this._deviceLabel.Size = new System.Drawing.Size(322, 32);
            this._deviceLabel.TabIndex = 2;
            this._deviceLabel.Text = "[Device Info]";
            this._deviceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _fingerprintDataListView
            // 
            this._fingerprintDataListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fingerprintDataListView.AutoScroll = true;
            this._fingerprintDataListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._fingerprintDataListView.Location = new System.Drawing.Point(15, 139);
            this._fingerprintDataListView.Name = "_fingerprintDataListView";
            this._fingerprintDataListView.Size = new System.Drawing.Size(357, 311);
            this._fingerprintDataListView.TabIndex = 31;
            // 
            // FingerprintCaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 562);
            this.Controls.Add(this._fingerprintDataListView);
            this.Controls.Add(this._deviceLabel);
            this.Controls.Add(this._deviceIcon);
            this.Controls.Add(this._captureModeComboBox);
            this.Controls.Add(this._captureModeLabel);
            this.Controls.Add(this._abortButton);
            this.Controls.Add(this._captureButton);
            this.Controls.Add(this._qualityComboBox);
            this.Controls.Add(this._qualityLabel);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._infoIcon);
            this.Controls.Add(this._infoLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 400);
            this.Name = "FingerprintCaptureForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Torvinix";
            ((System.ComponentModel.ISupportInitialize)(this._infoIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._deviceIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Контролы
        private System.Windows.Forms.PictureBox _infoIcon;
        private System.Windows.Forms.Label _infoLabel;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Label _qualityLabel;
        private System.Windows.Forms.ComboBox _qualityComboBox;
        private System.Windows.Forms.Button _captureButton;
        private System.Windows.Forms.Button _abortButton;
        private System.Windows.Forms.ComboBox _captureModeComboBox;
        private System.Windows.Forms.Label _captureModeLabel;

        private System.Windows.Forms.PictureBox _deviceIcon;
        private System.Windows.Forms.Label _deviceLabel;

        /// <summary>
        /// Holds one FingerprintCaptureItemControl per captured finger; GetData and the capture
        /// handlers cast its children to that type.
        /// </summary>
        private SolveTra.Base.Forms.ListControls _fingerprintDataListView;
        #endregion
    }
}
