/*
 * Runs a palm-vein enrollment dialog. When the form is shown it loads the scanner library from a
 * PVSCRLibs folder beside the assembly, then lists either the one scanner restored from the saved
 * configuration string or every scanner found by a search. Selecting a scanner opens it and starts
 * enrollment. Four scanner callbacks update the image, quality and status controls, and a
 * successful enrollment sends the first template to the core for a duplicate check. onCoreMessage,
 * subscribed in OnLoad, handles the core's reply and decides whether OK is enabled. On closing,
 * the scanner is shut down and the selected scanner's description is sent back to the core.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading.Tasks;
using System.IO;

using TorlaRel.PalmVein6;

using ExtensionLib.Properties;

using AM.Extension.Infrastructure;
using AM.Extension.Event;

namespace ExtensionLib {
    public partial class AirPalmForm : Form {
        #region members
        /// <summary>
        /// Supplies PersonId and the CoreConnector used for DoReact, NotifyEvent and the
        /// OnCoreMessage subscription.
        /// </summary>
        private IExtensionData _extentionData;
        /// <summary>
        /// Null until an enrollment succeeds. After that it holds each template as base64 followed
        /// by a space, and it is returned as-is by GetPalmVeinData.
        /// </summary>
        private string _palmVeinsData;
        /// <summary>
        /// Passed to the scanner as its minimum quality. Also the threshold that colors the quality
        /// label red or green.
        /// </summary>
        private int _palmScannerQuality;
        private int _enrollCount;
        /// <summary>
        /// Base64 of an XML scanner description in the format written by saveScannerCfg. A blank
        /// value, or one that fails to parse, leads to a scanner search.
        /// </summary>
        private string _airPalmCfg;
        private string _libsPath;

        /// <summary>
        /// True while btnRefreshScanners_Click is searching. While set, it blocks closing, a second
        /// search and reconnecting.
        /// </summary>
        private bool _searchAlreadyRunning;

        /// <summary>
        /// Set only when tryGetScannerInfoFromDB parses the saved configuration.
        /// </summary>
        private ScannerInfo _scannerInfo;
        /// <summary>
        /// The scanner currently open, or null. scannerOff disposes it and resets it to null.
        /// </summary>
        private Scanner _scanner;
        /// <summary>
        /// Created in initSDK and disposed in OnClosing. Every scanner is created through it.
        /// </summary>
        private ScannerService _service;
        /// <summary>
        /// When Error is set, Scanners stays null. Otherwise Scanners holds at least one entry,
        /// because an empty list is turned into an error.
        /// </summary>
        private class InitResult {
            public string Error { get; set; }
            public IList<ScannerInfo> Scanners { get; set; }
        }

        #endregion

        #region constructor
        public AirPalmForm(IExtensionData extentionsData, int palmScannerQuality, int enrollCount, string airPalmCfg) {
            _extentionData = extentionsData;
            _palmVeinsData = null;
            _palmScannerQuality = palmScannerQuality;
            // Zero selects the default of three captures. For example, 0 becomes 3 and 5 stays 5.
            _enrollCount = (enrollCount == 0) ? 3 : enrollCount;
            _airPalmCfg = airPalmCfg;

            // Resolved relative to the executing assembly's file, not the process working
            // directory.
            _libsPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PVSCRLibs");
            
            InitializeComponent();
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns null if no enrollment succeeded. Otherwise it returns the space-separated base64
        /// templates with a trailing space.
        /// </summary>
        internal string GetPalmVeinData() {
            return _palmVeinsData;
        }

        #endregion

        #region override form methods

        protected override async void OnShown(EventArgs e) {
            base.OnShown(e);
            this.cbScanners.Items.Clear();

            // Everything in initSDK up to its first await runs on the UI thread, including the
            // ScannerService constructor.
            var result = await initSDK();

            if (result.Error != null) {
                this.infoLabel.ForeColor = System.Drawing.Color.Red;
                this.infoLabel.Text = result.Error;
                this.infoLabel.ForeColor = System.Drawing.Color.Black;
                return;
            }

            foreach (var s in result.Scanners) {
                this.cbScanners.Items.Add(s);
            }

            // Setting the index raises cbScanners_SelectedIndexChanged, which opens that scanner
            // and starts enrollment.
            if (this.cbScanners.Items.Count > 0) this.cbScanners.SelectedIndex = 0;
        }

        private async Task<InitResult> initSDK() {
            InitResult result = new InitResult() { Error = null, Scanners = null };

            // The working directory points at the library folder only while ScannerService is
            // constructed. It is restored only after the library reports success.
            var curDirBackup = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _libsPath;
            Trace.WriteLine("bsveins extension init:  " + Environment.CurrentDirectory);

            _service = new ScannerService(_libsPath);

            if (_service.LastError != (int)Errors.BS_SUCCESS) {
                Trace.WriteLine(string.Format("bsveins extension init: Init library error - {0}", _service.LastError));
                result.Error = string.Format(Resources.ERROR_INIT_LIB_FMT, _service.LastError);
                return result;
            }

            Environment.CurrentDirectory = curDirBackup;

            IList<ScannerInfo> scanners;
            // A restored scanner is listed without checking that it is connected. Any connection
            // problem surfaces only when reconnectAsync opens it.
            if (tryGetScannerInfoFromDB(_airPalmCfg)) {
                scanners = new List<ScannerInfo>() { _scannerInfo };
            }
            else {
                scanners = await getAvailableScannersAsync();
            }

            if (scanners.Count == 0) {
                Trace.WriteLine("bsveins extension init: Available scanners not found");
                result.Error = Resources.ERROR_SCANNER_NOT_FOUND;
                return result;
            }

            result.Scanners = scanners;
            return result;
        }

        /// <summary>
        /// A captured message is signalled back through WriteIOCaptured instead of being displayed.
        /// Every other message's text goes to infoLabel. The trace shows both the Messages name and
        /// the decimal value.
        /// </summary>
        private void state_callback(object sender, StateEventArgs e) {
            Trace.WriteLine(
                string.Format("bsveins scanner enroll message - {0} (DEC: {1})", (Messages)e.Message, e.Message)
            );

            if (e.Message == (int)Messages.BS__MSGT_CAPTURED) {
                this._scanner.WriteIOCaptured();
                return;
            }

            PvscrUtils.InvokeSetLabelText(this.infoLabel, e.MessageText);
        }

        private void image_callback(object sender, ImageEventArgs e) {
            // Bitmap rejects non-positive sizes, so empty frames are dropped instead of throwing.
            if (e.Width <= 0 || e.Height <= 0) {
                return;
            }

            // Builds an 8-bit indexed bitmap. Its palette maps index i to gray (i, i, i), so 0 is
            // black, 128 is mid gray and 255 is white.
            var img = new System.Drawing.Bitmap(e.Width, e.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            var pal = img.Palette;
            for (var i = 0; i <= 255; i++) {
                pal.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);                
            }
            img.Palette = pal;

            var rect = new System.Drawing.Rectangle(0, 0, img.Width, img.Height);
            var bitmapdata = img.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, img.PixelFormat);

            var ptr = bitmapdata.Scan0;
            // Copies the raw bytes contiguously from Scan0. This assumes the frame's rows use the
            // bitmap's stride, which GDI+ rounds up to a multiple of 4 bytes; a width of 250 gives
            // a stride of 252.
            System.Runtime.InteropServices.Marshal.Copy(e.Image, 0, ptr, e.Image.Length);            
            img.UnlockBits(bitmapdata);

            // Rotates 90 degrees clockwise, so a W x H frame is shown as H x W.
            img.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);

            PvscrUtils.InvokeSetPicture(this.fingerPicture, img);
        }

        /// <summary>
        /// Shows the quality label on the first report. The label is red below the configured
        /// minimum and green at or above it; with a minimum of 60, quality 59 is red and 60 is
        /// green.
        /// </summary>
        private void quality_changed_callback(object sender, QualityEventArgs e) {
            PvscrUtils.InvokeSetControlVisibility(this.qualityLabel, true);

            if (e.Quality < this._palmScannerQuality) {
                PvscrUtils.InvokeSetLabelForeColor(this.qualityLabel, System.Drawing.Color.Red);
            }
            else {
                PvscrUtils.InvokeSetLabelForeColor(this.qualityLabel, System.Drawing.Color.DarkGreen);
            }

            PvscrUtils.InvokeSetLabelText(this.qualityLabel, string.Format(Resources.QualityFrmt, e.Quality));
        }

        /// <summary>
        /// On success, the templates are stored and only the first one is sent to the core, both as
        /// a CHECK_PALM_IDENTITY reaction and as a FINDING_MATCHES event with the same parameters.
        /// OK stays disabled here, and onCoreMessage decides whether to enable it. A canceled
        /// result, which is what scannerOff's Cancel produces, leaves the UI unchanged.
        /// </summary>
        private void enroll_finished_callback(object sender, EnrollEventArgs e) {
            if (e.Result == (int)Errors.BS_SUCCESS) {
                this._scanner.WriteIOGood();

                List<byte[]> tmpls = e.Templates;

                foreach (var tmpl in tmpls) {
                    // Appending to a null string starts from empty. For example, two templates
                    // produce "A== B== ".
                    this._palmVeinsData += Convert.ToBase64String(tmpl)+" ";
                }

                PvscrUtils.InvokeSetLabelForeColor(this.infoLabel, System.Drawing.Color.DarkGreen);

                var sb = new StringBuilder();
                sb.Append(Resources.BIOMETRIC_DATA_CAPTURED).Append("\n").Append(Resources.SEARCH_MATCHES);
                PvscrUtils.InvokeSetLabelText(this.infoLabel, sb.ToString());
                
                var raw_tmpl = Convert.ToBase64String(tmpls[0]);
                this._extentionData.CoreConnector.DoReact("CHECK_PALM_IDENTITY", 
                    new Dictionary<string, object>() {
                        {"palm_template", raw_tmpl }, 
                        {"palm_user", this._extentionData.PersonId }
                    }
                );
                this._extentionData.CoreConnector.NotifyEvent("FINDING_MATCHES", 
                    new Dictionary<string, object>() {
                        {"palm_template", raw_tmpl }, 
                        {"palm_user", this._extentionData.PersonId }
                    }
                );

                return;
             } else if (e.Result != (int)Errors.BS_ERR_CANCELED) {
                PvscrUtils.InvokeSetLabelForeColor(this.infoLabel, System.Drawing.Color.Red);
                // The error code is shown by its Errors name rather than its number.
                PvscrUtils.InvokeSetLabelText(this.infoLabel, Resources.ERROR_SCANNER_ERROR + $" ({(Errors)e.Result})");
                PvscrUtils.InvokeSetPicture(this.searchPicture, Resources.error);
            }
        }

        /// <summary>
        /// Closing is refused during a scanner search, while the Cancel button is also disabled.
        /// The scanner is shut down before the service that created it is disposed. The
        /// configuration is saved while cbScanners still holds the selection.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            if (this._searchAlreadyRunning) {
                e.Cancel = true;
                return;
            }

            this.scannerOff();
            this._extentionData.CoreConnector.OnCoreMessage -= this.onCoreMessage;

            this.saveScannerCfg();

            this._service?.Dispose();

            base.OnClosing(e);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Subscribed before OnShown starts enrollment, so replies to the identity check are
            // not missed. OnClosing removes the subscription.
            this._extentionData.CoreConnector.OnCoreMessage += this.onCoreMessage;

            // Replaces the designer's unformatted resource text with the configured minimum
            // quality.
            this.minQualityLabel.Text = string.Format(Resources.MinQualityFrmt, this._palmScannerQuality);
        }
        #endregion

        #region onCoreMessage

        private void onCoreMessage(object sender, CoreMessageArgs e) {
            // The two accepted actions carry the matched user under different parameter names,
            // chosen below.
            if ((e.Event.Action != "FINDING_MATCHES") && (e.Event.Action != "SESSION_PALM_DATA")) {
                return;
            }

            string userId, fullName;
            if (e.Event.Action == "SESSION_PALM_DATA") {
                userId = e.Event.GetParam("palm_user");
                fullName = e.Event.GetParam("palm_user_info");
            }
            else {
                userId = e.Event.GetParam("user_id");
                fullName = e.Event.GetParam("full_name");
            }

            // duplicate
            var isDuplicate = !string.IsNullOrWhiteSpace(userId) && (userId != _extentionData.PersonId);
            if (isDuplicate) {
                if (userId == "-1") {
                    PvscrUtils.InvokeSetLabelForeColor(this.infoLabel, System.Drawing.Color.Black);
                    var sb = new StringBuilder();
                    sb.Append(Resources.BIOMETRIC_DATA_CAPTURED).Append("\n").Append(Resources.MATCHING_FAILED);
                    PvscrUtils.InvokeSetLabelText(this.infoLabel, sb.ToString());

                    // isDuplicate is always true in this branch, so OK is enabled.
                    PvscrUtils.InvokeSetControlEnabled(this.okButton, isDuplicate);
                }
                else {
                    PvscrUtils.InvokeSetLabelForeColor(this.infoLabel, System.Drawing.Color.Red);
                    PvscrUtils.InvokeSetLabelText(this.infoLabel, string.Format(Resources.PALM_DUPLICATE_FMT, fullName));
                    PvscrUtils.InvokeSetControlEnabled(this.okButton, false);
                }

                // Both duplicate outcomes signal WriteIOBad, including the "-1" case that enables
                // OK.
                this._scanner?.WriteIOBad();

                return;
            }

            PvscrUtils.InvokeSetLabelForeColor(this.infoLabel, System.Drawing.Color.DarkGreen);
            PvscrUtils.InvokeSetLabelText(this.infoLabel, Resources.BIOMETRIC_DATA_CAPTURED);
            PvscrUtils.InvokeSetControlEnabled(this.okButton, !isDuplicate);
            this._scanner?.WriteIOGood();
        }
        #endregion

        #region gui event handlers

        private void cbScanners_SelectedIndexChanged(object sender, EventArgs e) {
            // Despite its name, reconnectAsync runs synchronously and returns null on success or
            // an error message.
            var error = reconnectAsync(this.cbScanners.SelectedItem as ScannerInfo);
            if (error == null) {
                this.infoLabel.ForeColor = System.Drawing.Color.Black;
                this.searchPicture.Image = Resources.ok;
                return;
            }

            this.searchPicture.Image = Resources.error;

            this.infoLabel.ForeColor = System.Drawing.Color.Red;
            this.infoLabel.Text = error;
            this.infoLabel.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// Turns off the current scanner first, so a null selection or a running search leaves no
        /// scanner open. Handlers are attached before StartEnroll so that events from the start of
        /// enrollment reach the form. If StartEnroll fails, the scanner stays open with handlers
        /// attached until the next scannerOff.
        /// </summary>
        private string reconnectAsync(ScannerInfo info) {
            scannerOff();

            if (info is null) {
                Trace.WriteLine("bsveins extension: scanner not selected");
                return "Scanner not selected";
            }

            // btnRefreshScanners_Click clears this flag before selecting the first refreshed
            // entry, so that selection does reconnect.
            if (this._searchAlreadyRunning) {
                return Resources.SDK_INIT_FAILED_CAPTION;
            }

            this._scanner = this._service.CreateScanner(info);
            if (this._service.LastError != (int)Errors.BS_SUCCESS) {
                Trace.WriteLine(
                    string.Format("bsveins extension: Scanner create error - {0} ({1})", this._service.LastError, (Errors)_service.LastError)
                );

                return string.Format("Scanner create error - {0} ({1})", this._service.LastError, (Errors)_service.LastError);
            }

            if (!this._scanner.Open()) {
                Trace.WriteLine(
                    string.Format("bsveins extension: Scanner open error - {0} ({1})", this._scanner.LastError, (Errors)this._scanner.LastError)
                );

                return string.Format("Scanner open error - {0} ({1})", this._scanner.LastError, (Errors)this._scanner.LastError);
            }

            this._scanner.StateEvent += this.state_callback;
            this._scanner.ImageEvent += this.image_callback;
            this._scanner.QualityEvent += this.quality_changed_callback;
            this._scanner.EnrollEvent += this.enroll_finished_callback;

            this._scanner.SetMinQuality(this._palmScannerQuality);
            this._scanner.EnrollCount = this._enrollCount;

            if (!this._scanner.StartEnroll()) {
                return Resources.ERROR_SCANNER_ERROR + $" ({this._scanner.LastError})";
            }

            return null;
        }

        /// <summary>
        /// Detaches the handlers before Cancel, so events raised while cancelling no longer reach
        /// the form. Calls after the scanner is gone return immediately. Each call that finds a
        /// scanner sets the search picture to the error image.
        /// </summary>
        private void scannerOff() {
            if (this._scanner is null) {
                return;
            }

            this._scanner.StateEvent -= this.state_callback;
            this._scanner.ImageEvent -= this.image_callback;
            this._scanner.QualityEvent -= this.quality_changed_callback;
            this._scanner.EnrollEvent -= this.enroll_finished_callback;

            PvscrUtils.InvokeSetPicture(this.searchPicture, Resources.error);

            if (this._scanner.IsOpened) {
                if (this._scanner.IsScanning) {
                    this._scanner.Cancel();
                }

                this._scanner.Close();                
            }

            this._scanner.Dispose();
            this._scanner = null;
        }

        #region save/load scanner data

        /// <summary>
        /// Writes every public field of the selected ScannerInfo as an element under root. The two
        /// byte-array fields are written as base64, for example bytes {1, 2} become "AQI=". The
        /// whole XML is then ASCII-encoded and base64-encoded. With no selection an empty string is
        /// sent, which tryGetScannerInfoFromDB treats as no saved scanner.
        /// </summary>
        private void saveScannerCfg() {
            string encoded_info;

            var info = this.cbScanners.SelectedItem as ScannerInfo;
            if (info != null) {
                var xel = new XElement("root");

                var type = info.GetType();
                var fields = type.GetFields();

                // serialize
                foreach (var fi in fields) {
                    var val = fi.GetValue(info);

                    if ((fi.Name == "usb_ports") || (fi.Name == "ip_addr")) {
                        val = Convert.ToBase64String((byte[])fi.GetValue(info));
                    }

                    xel.Add(new XElement(fi.Name, val));
                }

                encoded_info = Convert.ToBase64String(Encoding.ASCII.GetBytes(xel.ToString()));

                this._extentionData.CoreConnector.NotifyEvent("SET_AIRPALM_CFG", "airpalm_cfg", encoded_info);
                return;
            }

            this._extentionData.CoreConnector.NotifyEvent("SET_AIRPALM_CFG", "airpalm_cfg", string.Empty);
        }

        /// <summary>
        /// Reads the format written by saveScannerCfg. A missing field, a repeated element name,
        /// bad base64 or an unparsable number throws, is caught, and yields false, so initSDK falls
        /// back to searching.
        /// </summary>
        private bool tryGetScannerInfoFromDB(string inputString) {
            if (string.IsNullOrWhiteSpace(inputString)) {
                Trace.WriteLine("bsveins extension: Saved scanner information not found");
                // The update image shown here marks that a search will follow.
                PvscrUtils.InvokeSetPicture(this.searchPicture, Resources.update1);
                return false;
            }

            try {
                var els = XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(inputString))).Elements();

                var dict = new Dictionary<string, object>();
                foreach (var xe in els) {
                    dict.Add(xe.Name.ToString(), xe.Value);
                }

                var scannerInfo = new ScannerInfo();
                scannerInfo.type = int.Parse(dict["type"] as string);
                scannerInfo.serial = uint.Parse(dict["serial"] as string);
                scannerInfo.usb_pid = ushort.Parse(dict["usb_pid"] as string);
                scannerInfo.usb_vid = ushort.Parse(dict["usb_vid"] as string);
                scannerInfo.usb_ports = Convert.FromBase64String(dict["usb_ports"] as string);
                scannerInfo.ip_addr = Convert.FromBase64String(dict["ip_addr"] as string);
                scannerInfo.usb_io_bus = byte.Parse(dict["usb_io_bus"] as string);
                scannerInfo.usb_io_addr = byte.Parse(dict["usb_io_addr"] as string);
                this._scannerInfo = scannerInfo;

                return true;
            }
            catch (Exception e) {
                Trace.WriteLine(e.ToString());
                return false;
            }
        }
        #endregion

        private async void btnRefreshScanners_Click(object sender, EventArgs e) {
            if (this._searchAlreadyRunning) {
                return;
            }

            this._searchAlreadyRunning = true;
            this.btnRefreshScanners.Enabled = false;
            // OK is disabled during the search and its earlier state is remembered, so the search
            // cannot silently lose an already enabled OK.
            var okWasEnabled = this.okButton.Enabled;
            this.okButton.Enabled = false;
            this.cancelButton.Enabled = false;
            scannerOff();

            this.infoLabel.ForeColor = System.Drawing.Color.Black;
            this.infoLabel.Text = Resources.SEARCHING_SCANNERS;
            this.searchPicture.Image = Resources.update1;

            // Resumes on the UI thread because this await does not use ConfigureAwait, so the
            // control updates below run on that thread.
            var scanners = await getAvailableScannersAsync();
            if (scanners.Count == 0) {
                Trace.WriteLine("bsveins search scanners: Available scanners not found");

                this.cbScanners.Items.Clear();
                // No scanner is selected afterwards, and the scanner was already turned off above.
                this.cbScanners.SelectedIndex = -1;
                this.searchPicture.Image = Resources.error;

                this.infoLabel.ForeColor = System.Drawing.Color.Red;
                this.infoLabel.Text = Resources.ERROR_SCANNER_NOT_FOUND;
                this.infoLabel.ForeColor = System.Drawing.Color.Black;

                this._searchAlreadyRunning = false;
                this.btnRefreshScanners.Enabled = true;
                this.cancelButton.Enabled = true;
                // OK is re-enabled only if it was enabled before the search or a passed check arrived during it.
                this.okButton.Enabled = okWasEnabled || this.okButton.Enabled;

                return;
            }

            this.cbScanners.Items.Clear();
            foreach (var s in scanners) {
                this.cbScanners.Items.Add(s);
            }

            // Cleared before selecting so the resulting reconnectAsync call is not refused.
            this._searchAlreadyRunning = false;
            if (this.cbScanners.Items.Count > 0) this.cbScanners.SelectedIndex = 0;

            this.btnRefreshScanners.Enabled = true;
            this.cancelButton.Enabled = true;
            this.okButton.Enabled = okWasEnabled || this.okButton.Enabled;
        }

        #endregion

        #region aux methods
        private async Task<IList<ScannerInfo>> getAvailableScannersAsync() {
            // fake wait
            await Task.Delay(1).ConfigureAwait(false);

            return _service.AvailableScanners();
        }
        #endregion
    }
}
