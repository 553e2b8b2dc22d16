/*
 * Runs a palm-vein enrollment dialog. When shown, it creates a scanner service from the PVSCRLibs
 * folder next to the assembly, then fills the scanner list either from a saved base64 XML config
 * or from a device search. Choosing a scanner reopens it, hooks the four scanner event handlers
 * and starts enrollment. A successful enroll stores base64 templates and asks the core connector
 * to check the first one for duplicates, and replies arriving in onCoreMessage decide whether OK
 * is enabled and which IO signal the scanner gets. Closing is refused while a search runs;
 * otherwise it releases the scanner, unsubscribes and sends the selected scanner's config back to
 * the core.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using TorlaRel.PalmVein6;
using ExtentionLib.Properties;
using PersonExtentions;

namespace ExtentionLib
{
    public class AirPalmForm : Form
    {
        /// <summary>
        /// Result of initSDK: either Error is set, or Scanners holds the list to show; OnShown
        /// checks Error first.
        /// </summary>
        private class InitResult
        {
            public string Error { get; set; }

            public IList<ScannerInfo> Scanners { get; set; }
        }

        private ExtentionData _extentionData;
        /// <summary>
        /// Null until a successful enroll, then base64 templates each followed by a space;
        /// GetPalmVeinData returns it as is.
        /// </summary>
        private string _palmVeinsData;
        /// <summary>
        /// Passed to the scanner as its minimum quality and used as the threshold for the quality
        /// label colour.
        /// </summary>
        private int _palmScannerQuality;
        private int _enrollCount;
        /// <summary>
        /// Base64 of the ASCII XML that saveScannerCfg produces, parsed back by
        /// tryGetScannerInfoFromDB.
        /// </summary>
        private string _airPalmCfg;
        private string _libsPath;
        /// <summary>
        /// True only while btnRefreshScanners_Click awaits the device search; it blocks closing, a
        /// second refresh and reconnecting.
        /// </summary>
        private bool _searchAlreadyRunning;
        /// <summary>
        /// Filled only by tryGetScannerInfoFromDB when the saved config parses.
        /// </summary>
        private ScannerInfo _scannerInfo;
        /// <summary>
        /// Currently opened scanner, or null after scannerOff; each reconnect replaces it.
        /// </summary>
        private Scanner _scanner;
        private ScannerService _service;

        private IContainer components;

        private Button cancelButton;

        private Label infoLabel;

        private Button okButton;

        private PictureBox fingerPicture;

        private PictureBox directionPicture;

        private Label qualityLabel;

        private Label minQualityLabel;

        private Label label1;

        private Button btnRefreshScanners;

        private ComboBox cbScanners;

        private PictureBox searchPicture;

        public AirPalmForm(ExtentionData extentionsData, int palmScannerQuality, int enrollCount, string airPalmCfg)
        {
            _extentionData = extentionsData;
            _palmVeinsData = null;
            _palmScannerQuality = palmScannerQuality;
            // A count of 0 is replaced by 3, so 0 gives 3 enroll passes and 5 stays 5.
            _enrollCount = ((enrollCount == 0) ? 3 : enrollCount);
            _airPalmCfg = airPalmCfg;
            _libsPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "PVSCRLibs");
            InitializeComponent();
        }

        /// <summary>
        /// Returns whatever successful enrolls have accumulated during this form's life, or null if
        /// none did.
        /// </summary>
        internal string GetPalmVeinData()
        {
            return _palmVeinsData;
        }

        /// <summary>
        /// Adding the scanners and then setting SelectedIndex to 0 raises
        /// cbScanners_SelectedIndexChanged, which is what actually opens the first scanner and
        /// starts enrollment; with an empty list nothing connects.
        /// </summary>
        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            cbScanners.Items.Clear();
            InitResult result = await initSDK();
            if (result.Error != null)
            {
                infoLabel.ForeColor = Color.Red;
                infoLabel.Text = result.Error;
                infoLabel.ForeColor = Color.Black;
            }
            else
            {
                foreach (ScannerInfo scanner in result.Scanners)
                {
                    cbScanners.Items.Add(scanner);
                }
                if (cbScanners.Items.Count > 0)
                {
                    cbScanners.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The current directory points at the libraries folder while ScannerService is constructed
        /// and is set back after a successful construction, before the scanner lookup.
        /// </summary>
        private async Task<InitResult> initSDK()
        {
            InitResult result = new InitResult();
            string prevCurDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _libsPath;
            Trace.WriteLine("bsveins extension init:  " + Environment.CurrentDirectory);
            _service = new ScannerService(_libsPath);
            if (_service.LastError != 0)
            {
                Trace.WriteLine($"bsveins extension init: Init library error - {_service.LastError}");
                result.Error = string.Format(Resources.ERROR_INIT_LIB_FMT, _service.LastError);
                return result;
            }
            Environment.CurrentDirectory = prevCurDir;
            // A parsable saved config wins: the list then holds just that one scanner and no
            // device search runs; otherwise the service is searched.
            IList<ScannerInfo> scanners = ((!tryGetScannerInfoFromDB(_airPalmCfg)) ? (await getAvailableScannersAsync()) : new List<ScannerInfo> { _scannerInfo });
            if (scanners.Count == 0)
            {
                Trace.WriteLine("bsveins extension init: Available scanners not found");
                result.Error = Resources.ERROR_SCANNER_NOT_FOUND;
                return result;
            }
            result.Scanners = scanners;
            return result;
        }

        /// <summary>
        /// State message value 8233 triggers WriteIOCaptured on the scanner instead of a label
        /// update; every other message shows its MessageText.
        /// </summary>
        private void state_callback(object sender, StateEventArgs e)
        {
            Trace.WriteLine($"bsveins scanner enroll message - {(Messages)e.Message} (DEC: {e.Message})");
            if (e.Message == 8233)
            {
                _scanner.WriteIOCaptured();
            }
            else
            {
                PvscrUtils.InvokeSetLabelText(infoLabel, e.MessageText);
            }
        }

        /// <summary>
        /// Builds an 8-bit indexed bitmap whose palette maps index i to grey (i, i, i), copies the
        /// raw frame bytes from Scan0 onward, then rotates it 90 degrees, so a 200 by 300 frame is
        /// shown 300 wide and 200 high. Empty frames are skipped.
        /// </summary>
        private void image_callback(object sender, ImageEventArgs e)
        {
            if (e.Width > 0 && e.Height > 0)
            {
                Bitmap bitmap = new Bitmap(e.Width, e.Height, PixelFormat.Format8bppIndexed);
                ColorPalette cp = bitmap.Palette;
                for (int i = 0; i <= 255; i++)
                {
                    cp.Entries[i] = Color.FromArgb(255, i, i, i);
                }
                bitmap.Palette = cp;
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                BitmapData data = bitmap.LockBits(rect, ImageLockMode.WriteOnly, bitmap.PixelFormat);
                IntPtr ptr = data.Scan0;
                Marshal.Copy(e.Image, 0, ptr, e.Image.Length);
                bitmap.UnlockBits(data);
                bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                PvscrUtils.InvokeSetPicture(fingerPicture, bitmap);
            }
        }

        private void quality_changed_callback(object sender, QualityEventArgs e)
        {
            PvscrUtils.InvokeSetControlVisibility(qualityLabel, visible: true);
            // The comparison is strict: with a minimum of 60, quality 55 shows red and quality 60
            // shows dark green.
            if (e.Quality < _palmScannerQuality)
            {
                PvscrUtils.InvokeSetLabelForeColor(qualityLabel, Color.Red);
            }
            else
            {
                PvscrUtils.InvokeSetLabelForeColor(qualityLabel, Color.DarkGreen);
            }
            PvscrUtils.InvokeSetLabelText(qualityLabel, string.Format(Resources.QualityFrmt, e.Quality));
        }

        /// <summary>
        /// Result 0 is success: the templates are stored, and the first one is sent both as a
        /// CHECK_PALM_IDENTITY reaction and as a FINDING_MATCHES event with the person id. OK is
        /// not enabled here; that waits for the reply handled in onCoreMessage. Result 14 leaves
        /// the display unchanged, and any other result shows the error name and the error icon.
        /// </summary>
        private void enroll_finished_callback(object sender, EnrollEventArgs e)
        {
            if (e.Result == 0)
            {
                _scanner.WriteIOGood();
                List<byte[]> templates = e.Templates;
                foreach (byte[] template in templates)
                {
                    // Starting from null, templates A and B give "A B ", since null concatenated
                    // with a string is that string; a later enroll appends further templates.
                    _palmVeinsData = _palmVeinsData + Convert.ToBase64String(template) + " ";
                }
                PvscrUtils.InvokeSetLabelForeColor(infoLabel, Color.DarkGreen);
                StringBuilder builder = new StringBuilder();
                builder.Append(Resources.BIOMETRIC_DATA_CAPTURED).Append("\n").Append(Resources.SEARCH_MATCHES);
                PvscrUtils.InvokeSetLabelText(infoLabel, builder.ToString());
                string templateBase64 = Convert.ToBase64String(templates[0]);
                _extentionData.CoreConnector.DoReact("CHECK_PALM_IDENTITY", new Dictionary<string, object>
                {
                    ["palm_template"] = templateBase64,
                    ["palm_user"] = _extentionData.PersonId
                });
                _extentionData.CoreConnector.NotifyEvent("FINDING_MATCHES", new Dictionary<string, object>
                {
                    ["palm_template"] = templateBase64,
                    ["palm_user"] = _extentionData.PersonId
                });
            }
            else if (e.Result != 14)
            {
                PvscrUtils.InvokeSetLabelForeColor(infoLabel, Color.Red);
                PvscrUtils.InvokeSetLabelText(infoLabel, Resources.ERROR_SCANNER_ERROR + string.Format(" ({0})", (Errors)e.Result));
                PvscrUtils.InvokeSetPicture(searchPicture, Resources.error);
            }
        }

        /// <summary>
        /// While a search is running the close is cancelled. Otherwise the scanner is shut down
        /// before the core handler is removed and the config is saved; saveScannerCfg reads the
        /// combo box selection, so the selected scanner is what gets stored.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_searchAlreadyRunning)
            {
                scannerOff();
                _extentionData.CoreConnector.OnCoreMessage -= onCoreMessage;
                saveScannerCfg();
                _service?.Dispose();
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// OnLoad runs before OnShown, so the core message handler is in place before any scanner
        /// can enroll.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _extentionData.CoreConnector.OnCoreMessage += onCoreMessage;
            minQualityLabel.Text = string.Format(Resources.MinQualityFrmt, _palmScannerQuality);
        }

        /// <summary>
        /// Reacts only to FINDING_MATCHES and SESSION_PALM_DATA, which carry the matched user id
        /// and display text under different parameter names.
        /// </summary>
        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            if (e.Event.Action == "FINDING_MATCHES" || e.Event.Action == "SESSION_PALM_DATA")
            {
                string userId;
                string userInfo;
                if (e.Event.Action == "SESSION_PALM_DATA")
                {
                    userId = e.Event.GetParam("palm_user");
                    userInfo = e.Event.GetParam("palm_user_info");
                }
                else
                {
                    userId = e.Event.GetParam("user_id");
                    userInfo = e.Event.GetParam("full_name");
                }
                // An empty id or the person's own id counts as no duplicate. The id "-1" enables
                // OK but still signals bad on the scanner, and any other id is a duplicate that
                // disables OK.
                if (!string.IsNullOrWhiteSpace(userId) && userId != _extentionData.PersonId)
                {
                    if (userId == "-1")
                    {
                        PvscrUtils.InvokeSetLabelForeColor(infoLabel, Color.Black);
                        StringBuilder builder = new StringBuilder();
                        builder.Append(Resources.BIOMETRIC_DATA_CAPTURED).Append("\n").Append(Resources.MATCHING_FAILED);
                        PvscrUtils.InvokeSetLabelText(infoLabel, builder.ToString());
                        PvscrUtils.InvokeSetControlEnabled(okButton, enabled: true);
                    }
                    else
                    {
                        PvscrUtils.InvokeSetLabelForeColor(infoLabel, Color.Red);
                        PvscrUtils.InvokeSetLabelText(infoLabel, string.Format(Resources.PALM_DUPLICATE_FMT, userInfo));
                        PvscrUtils.InvokeSetControlEnabled(okButton, enabled: false);
                    }
                    _scanner.WriteIOBad();
                }
                else
                {
                    PvscrUtils.InvokeSetLabelForeColor(infoLabel, Color.DarkGreen);
                    PvscrUtils.InvokeSetLabelText(infoLabel, Resources.BIOMETRIC_DATA_CAPTURED);
                    PvscrUtils.InvokeSetControlEnabled(okButton, enabled: true);
                    _scanner.WriteIOGood();
                }
            }
        }

        /// <summary>
        /// Also fires when a refresh with no results clears the list to -1; SelectedItem is then
        /// null, and reconnectAsync returns its not-selected message, which is shown with the error
        /// icon.
        /// </summary>
        private void cbScanners_SelectedIndexChanged(object sender, EventArgs e)
        {
            string error = reconnectAsync(cbScanners.SelectedItem as ScannerInfo);
            if (error == null)
            {
                infoLabel.ForeColor = Color.Black;
                searchPicture.Image = Resources.ok;
            }
            else
            {
                searchPicture.Image = Resources.error;
                infoLabel.ForeColor = Color.Red;
                infoLabel.Text = error;
                infoLabel.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Runs synchronously. It always shuts the previous scanner first, then creates, opens,
        /// hooks the handlers, applies quality and enroll count, and starts enrolling; null means
        /// success, otherwise the error text is returned. The handlers are attached before
        /// StartEnroll so that events raised by enrollment reach them.
        /// </summary>
        private string reconnectAsync(ScannerInfo info)
        {
            scannerOff();
            if (info == null)
            {
                Trace.WriteLine("bsveins extension: scanner not selected");
                return "Scanner not selected";
            }
            // Selection changes made during a refresh arrive here while the flag is set and are
            // refused; the refresh clears the flag before choosing index 0 so that its final
            // selection does connect.
            if (_searchAlreadyRunning)
            {
                return Resources.SDK_INIT_FAILED_CAPTION;
            }
            _scanner = _service.CreateScanner(info);
            if (_service.LastError != 0)
            {
                Trace.WriteLine(string.Format("bsveins extension: Scanner create error - {0} ({1})", _service.LastError, (Errors)_service.LastError));
                return string.Format("Scanner create error - {0} ({1})", _service.LastError, (Errors)_service.LastError);
            }
            if (!_scanner.Open())
            {
                Trace.WriteLine(string.Format("bsveins extension: Scanner open error - {0} ({1})", _scanner.LastError, (Errors)_scanner.LastError));
                return string.Format("Scanner open error - {0} ({1})", _scanner.LastError, (Errors)_scanner.LastError);
            }
            _scanner.StateEvent += state_callback;
            _scanner.ImageEvent += image_callback;
            _scanner.QualityEvent += quality_changed_callback;
            _scanner.EnrollEvent += enroll_finished_callback;
            _scanner.SetMinQuality(_palmScannerQuality);
            _scanner.EnrollCount = _enrollCount;
            if (!_scanner.StartEnroll())
            {
                return Resources.ERROR_SCANNER_ERROR + string.Format(" ({0})", _scanner.LastError);
            }
            return null;
        }

        /// <summary>
        /// Does nothing when no scanner is held. Handlers are detached first so that late scanner
        /// events no longer touch the form; scanning is cancelled only when the scanner is open and
        /// scanning, then it is closed, disposed and dropped, and the error icon is shown.
        /// </summary>
        private void scannerOff()
        {
            if (_scanner != null)
            {
                _scanner.StateEvent -= state_callback;
                _scanner.ImageEvent -= image_callback;
                _scanner.QualityEvent -= quality_changed_callback;
                _scanner.EnrollEvent -= enroll_finished_callback;
                PvscrUtils.InvokeSetPicture(searchPicture, Resources.error);
                if (_scanner.IsOpened)
                {
                    if (_scanner.IsScanning)
                    {
                        _scanner.Cancel();
                    }
                    _scanner.Close();
                }
                _scanner.Dispose();
                _scanner = null;
            }
        }

        /// <summary>
        /// Writes every public field of the selected ScannerInfo as an XML element named after the
        /// field, with the byte arrays usb_ports and ip_addr as base64 text, then base64-encodes
        /// the ASCII of the whole XML. With no selection an empty string is sent, which
        /// tryGetScannerInfoFromDB later treats as no saved scanner.
        /// </summary>
        private void saveScannerCfg()
        {
            string cfgBase64;
            ScannerInfo info = cbScanners.SelectedItem as ScannerInfo;
            if (info != null)
            {
                XElement root = new XElement("root");
                FieldInfo[] fields = info.GetType().GetFields();
                foreach (FieldInfo item in fields)
                {
                    object value = item.GetValue(info);
                    if (item.Name == "usb_ports" || item.Name == "ip_addr")
                    {
                        value = Convert.ToBase64String((byte[])item.GetValue(info));
                    }
                    XElement element = new XElement(item.Name, value);
                    root.Add(element);
                }
                cfgBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(root.ToString()));
            }
            else
            {
                cfgBase64 = string.Empty;
            }
            _extentionData.CoreConnector.NotifyEvent("SET_AIRPALM_CFG", "airpalm_cfg", cfgBase64);
        }

        /// <summary>
        /// Reverses saveScannerCfg. All eight named elements must be present and parse; a missing
        /// key, a bad number, bad base64, malformed XML or a repeated element name throws, and the
        /// catch turns that into false, so the caller falls back to a device search.
        /// </summary>
        private bool tryGetScannerInfoFromDB(string inputString)
        {
            if (string.IsNullOrWhiteSpace(inputString))
            {
                Trace.WriteLine("bsveins extension: Saved scanner information not found");
                // An empty or whitespace config shows the search icon and reports no saved
                // scanner.
                PvscrUtils.InvokeSetPicture(searchPicture, Resources.update1);
                return false;
            }
            try
            {
                IEnumerable<XElement> elements = XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(inputString))).Elements();
                Dictionary<string, object> settings = new Dictionary<string, object>();
                foreach (XElement element in elements)
                {
                    settings.Add(element.Name.ToString(), element.Value);
                }
                _scannerInfo = new ScannerInfo
                {
                    type = int.Parse((string)settings["type"]),
                    serial = uint.Parse((string)settings["serial"]),
                    usb_pid = ushort.Parse((string)settings["usb_pid"]),
                    usb_vid = ushort.Parse((string)settings["usb_vid"]),
                    usb_ports = Convert.FromBase64String((string)settings["usb_ports"]),
                    ip_addr = Convert.FromBase64String((string)settings["ip_addr"]),
                    usb_io_bus = byte.Parse((string)settings["usb_io_bus"]),
                    usb_io_addr = byte.Parse((string)settings["usb_io_addr"])
                };
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Ignores clicks while a search is running. During the search all buttons are disabled and
        /// the scanner is shut down, and the earlier OK state is kept so that it can be restored
        /// afterwards.
        /// </summary>
        private async void btnRefreshScanners_Click(object sender, EventArgs e)
        {
            if (!_searchAlreadyRunning)
            {
                _searchAlreadyRunning = true;
                btnRefreshScanners.Enabled = false;
                bool okWasEnabled = okButton.Enabled;
                okButton.Enabled = false;
                cancelButton.Enabled = false;
                scannerOff();
                infoLabel.ForeColor = Color.Black;
                infoLabel.Text = Resources.SEARCHING_SCANNERS;
                searchPicture.Image = Resources.update1;
                IList<ScannerInfo> scanners = await getAvailableScannersAsync();
                if (scanners.Count == 0)
                {
                    Trace.WriteLine("bsveins search scanners: Available scanners not found");
                    // Clearing the list and setting -1 raises the selection handler, which shows
                    // the not-selected message; the text set below then replaces it.
                    cbScanners.Items.Clear();
                    cbScanners.SelectedIndex = -1;
                    searchPicture.Image = Resources.error;
                    infoLabel.ForeColor = Color.Red;
                    infoLabel.Text = Resources.ERROR_SCANNER_NOT_FOUND;
                    infoLabel.ForeColor = Color.Black;
                }
                else
                {
                    cbScanners.Items.Clear();
                    foreach (ScannerInfo info in scanners)
                    {
                        cbScanners.Items.Add(info);
                    }
                }
                // Cleared before selecting index 0, so the selection change reconnects instead of
                // being refused inside reconnectAsync.
                _searchAlreadyRunning = false;
                if (cbScanners.Items.Count > 0)
                {
                    cbScanners.SelectedIndex = 0;
                }
                btnRefreshScanners.Enabled = true;
                cancelButton.Enabled = true;
                // OK is re-enabled only if it was enabled before the search or a passed check arrived during it.
                okButton.Enabled = okWasEnabled || okButton.Enabled;
            }
        }

        /// <summary>
        /// Awaiting Task.Delay with ConfigureAwait(false) moves the blocking AvailableScanners call
        /// onto a thread-pool thread, and the caller's await still resumes on the UI context.
        /// </summary>
        private async Task<IList<ScannerInfo>> getAvailableScannersAsync()
        {
            await Task.Delay(1).ConfigureAwait(false);
            return _service.AvailableScanners();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls. OK starts disabled and is enabled only from
        /// onCoreMessage; the OK and Cancel buttons also serve as the form's Accept and Cancel
        /// buttons with matching DialogResults. The minimum-quality text set here is overwritten in
        /// OnLoad, and only the refresh click and the scanner selection change are wired as events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AirPalmForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.fingerPicture = new System.Windows.Forms.PictureBox();
            this.directionPicture = new System.Windows.Forms.PictureBox();
            this.qualityLabel = new System.Windows.Forms.Label();
            this.minQualityLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRefreshScanners = new System.Windows.Forms.Button();
            this.cbScanners = new System.Windows.Forms.ComboBox();
            this.searchPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.directionPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(262, 528);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(110, 24);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = ExtentionLib.Properties.Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // infoLabel
            // 
            this.infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.infoLabel.Location = new System.Drawing.Point(-1, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(378, 50);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = ExtentionLib.Properties.Resources.GUI_FF_INIT_SESSION;
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(262, 502);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(110, 24);
            this.okButton.TabIndex = 2;
            this.okButton.Text = ExtentionLib.Properties.Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = ExtentionLib.Properties.Resources.reader;
            this.fingerPicture.Location = new System.Drawing.Point(-3, 53);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new System.Drawing.Size(380, 420);
            this.fingerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 10;
            this.fingerPicture.TabStop = false;
            // 
            // directionPicture
            // 
            this.directionPicture.BackColor = System.Drawing.Color.Transparent;
            this.directionPicture.Location = new System.Drawing.Point(212, 503);
            this.directionPicture.Name = "directionPicture";
            this.directionPicture.Size = new System.Drawing.Size(48, 48);
            this.directionPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.directionPicture.TabIndex = 11;
            this.directionPicture.TabStop = false;
            // 
            // qualityLabel
            // 
            this.qualityLabel.AutoSize = true;
            this.qualityLabel.Location = new System.Drawing.Point(4, 507);
            this.qualityLabel.Name = "qualityLabel";
            this.qualityLabel.Size = new System.Drawing.Size(104, 13);
            this.qualityLabel.TabIndex = 12;
            this.qualityLabel.Text = ExtentionLib.Properties.Resources.GUI_MEF_TEMPLATE_QUALITY;
            this.qualityLabel.Visible = false;
            // 
            // minQualityLabel
            // 
            this.minQualityLabel.AutoSize = true;
            this.minQualityLabel.Location = new System.Drawing.Point(4, 531);
            this.minQualityLabel.Name = "minQualityLabel";
            this.minQualityLabel.Size = new System.Drawing.Size(130, 13);
            this.minQualityLabel.TabIndex = 13;
            this.minQualityLabel.Text = ExtentionLib.Properties.Resources.MinQualityFrmt;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 483);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = ExtentionLib.Properties.Resources.GUI_SCANNER;
            // 
            // btnRefreshScanners
            // 
            this.btnRefreshScanners.Location = new System.Drawing.Point(349, 477);
            this.btnRefreshScanners.Name = "btnRefreshScanners";
            this.btnRefreshScanners.Size = new System.Drawing.Size(23, 23);
            this.btnRefreshScanners.TabIndex = 16;
            this.btnRefreshScanners.Text = "↺";
            this.btnRefreshScanners.UseVisualStyleBackColor = true;
            this.btnRefreshScanners.Click += new System.EventHandler(this.btnRefreshScanners_Click);
            // 
            // cbScanners
            // 
            this.cbScanners.FormattingEnabled = true;
            this.cbScanners.Location = new System.Drawing.Point(212, 478);
            this.cbScanners.Name = "cbScanners";
            this.cbScanners.Size = new System.Drawing.Size(133, 21);
            this.cbScanners.TabIndex = 15;
            this.cbScanners.SelectedIndexChanged += new System.EventHandler(this.cbScanners_SelectedIndexChanged);
            // 
            // searchPicture
            // 
            this.searchPicture.BackColor = System.Drawing.Color.Transparent;
            this.searchPicture.Location = new System.Drawing.Point(186, 477);
            this.searchPicture.Name = "searchPicture";
            this.searchPicture.Size = new System.Drawing.Size(23, 23);
            this.searchPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.searchPicture.TabIndex = 17;
            this.searchPicture.TabStop = false;
            // 
            // AirPalmForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(377, 561);
            this.Controls.Add(this.searchPicture);
            this.Controls.Add(this.btnRefreshScanners);
            this.Controls.Add(this.cbScanners);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.qualityLabel);
            this.Controls.Add(this.minQualityLabel);
            this.Controls.Add(this.directionPicture);
            this.Controls.Add(this.fingerPicture);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AirPalmForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ExtentionLib.Properties.Resources.GUI_FF_CAPTION;
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.directionPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
