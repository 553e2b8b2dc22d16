/*
 * Lets the user load a document image from a WIA scanner or an image file, preview it rotated, run
 * a recognition engine of type T over it with a chosen template, and hand-correct the recognized
 * fields before accepting. The constructor fills the rotation and scanner lists, and OnLoad
 * creates the engine and fills the template list. The scan and file buttons each call
 * cleanPackageAndUI and then changeInitialImage, which keeps the unrotated source and shows a
 * rotated copy. The Recognize button writes a temporary JPEG, cropped when the source was scanned,
 * and recognize fills the field list. After the dialog closes with OK, the caller reads
 * GetResultFields and GetResultPhoto, and OnClosing saves the chosen template and scanner through
 * RegistryGUIHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using QuadeDor.account_manager_run.Properties;
using WIA;
using System.ComponentModel;
using DocRecognition;
using AM.GUI.Theme;

namespace QuadeDor.GUI
{
    internal partial class RecognizeForm<T> : ColorizedForm, IRecognitionForm where T:IRecognitionEngine
    {
        /// <summary>
        /// Pixel geometry of a scan used for the crop in onRecognizeButton and in
        /// drawPassportRects: a 2064 by 2064 page, of which a 1480 by 2064 strip is the template
        /// area. At the 300 dpi that scan requests, 2064 pixels is 6.88 inches.
        /// </summary>
        private static readonly int FULL_WIDTH = 2064;
        private static readonly int FULL_HEIGHT = 2064;
        private static readonly int PASS_TMP_WIDTH = 1480;
        private static readonly int PASS_TMP_HEIGHT = 2064;
        private static readonly string TEMP_IMAGE_NAME = "image_to_recognize.jpg";

        /// <summary>
        /// Property keys looked up in a WIA item's Properties collection; scan sets all three
        /// before each transfer.
        /// </summary>
        private const string WIA_SCAN_COLOR_MODE = "6146";
        private const string WIA_HORIZONTAL_SCAN_RESOLUTION_DPI = "6147";
        private const string WIA_VERTICAL_SCAN_RESOLUTION_DPI = "6148";
        
        /// <summary>
        /// Created in OnLoad through Activator.CreateInstance, so T needs a public parameterless
        /// constructor; it stays default until OnLoad runs.
        /// </summary>
        private T _engine;
        private DeviceManager _deviceManager;

        /// <summary>
        /// Null until a recognition returns details and again after cleanPackageAndUI;
        /// GetResultFields and the Apply button depend on it.
        /// </summary>
        private DocumentDetails _resultDetails;
        /// <summary>
        /// Owned by the form: cleanPackageAndUI disposes it when a new image is loaded, and
        /// GetResultPhoto hands out this same instance.
        /// </summary>
        private Image _resultPhoto;

        /// <summary>
        /// Unrotated source image; every preview and every crop starts from a clone of it, so
        /// rotations never accumulate.
        /// </summary>
        private Bitmap _initialImage;
        /// <summary>
        /// Chooses the path in onRecognizeButton: true crops to the template strip, false saves the
        /// whole rotated preview.
        /// </summary>
        private bool _initialImageScanned;

        #region step 1 result code

        /// <summary>
        /// Builds the field list anew on each call from the last recognition; with no result the
        /// caller gets an empty list rather than null.
        /// </summary>
        public List<PersonField> GetResultFields()
        { 
            if (_resultDetails != null)
                return _resultDetails.CreateFields();
            return new List<PersonField>();
        }

        /// <summary>
        /// May be null when recognition produced no details or nothing was recognized yet.
        /// </summary>
        public Image GetResultPhoto()
        {
            return _resultPhoto;
        }

        #endregion

        #region ctor

        internal RecognizeForm()
        {
            this.InitializeComponent();
            _deviceManager = new DeviceManager();

            _resultDetails = null;
            _initialImage = null;
            _initialImageScanned = false;

#region construct rotates
            // Index 0 must stay the no-rotation entry, since SelectedIndex is set to 0 below. That
            // assignment already fires onRotateComboSelectedIndexChanged, and updateImage returns
            // early because no image is loaded yet.
            this.rotateCombo.Items.Add(new RotateFlipComboItem(RotateFlipType.RotateNoneFlipNone, Resources.GUIPassportRecogRotate0));
            this.rotateCombo.Items.Add(new RotateFlipComboItem(RotateFlipType.Rotate90FlipNone, Resources.GUIPassportRecogRotate1));
            this.rotateCombo.Items.Add(new RotateFlipComboItem(RotateFlipType.Rotate270FlipNone, Resources.GUIPassportRecogRotate2));
            this.rotateCombo.Items.Add(new RotateFlipComboItem(RotateFlipType.Rotate180FlipNone, Resources.GUIPassportRecogRotate3));            
            this.rotateCombo.SelectedIndex = 0;
#endregion
            
#region construct scanners
            // Only scanner-type WIA devices are listed; the one whose DeviceID matches the saved
            // scanner is preselected. When the saved value is empty or no device matches,
            // setupIndex stays -1 and the first scanner is chosen.
            string lastScanner = RegistryGUIHelper.Get().GetLastUsedScanner();
            int setupIndex = -1;

            foreach (DeviceInfo d in _deviceManager.DeviceInfos)
            {
                if (d.Type == WiaDeviceType.ScannerDeviceType)
                {
                    int i = this.scannerCombo.Items.Add(new ScannerComboItem(d));

                    if ((!string.IsNullOrEmpty(lastScanner)) && (d.DeviceID == lastScanner))
                        setupIndex = i;
                }
            }
            // With no scanner, scanning is disabled entirely. With exactly one, the combo is
            // locked but the scan button stays enabled.
            if (this.scannerCombo.Items.Count == 0)
            {
                this.scannerCombo.Enabled = false;
                this.scanButton.Enabled = false;
            }
            else
            {
                this.scannerCombo.SelectedIndex = (setupIndex == -1) ? 0 : setupIndex;
                if (this.scannerCombo.Items.Count == 1)
                    this.scannerCombo.Enabled = false;

                this.scanButton.Enabled = true;
            }
#endregion
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Any exception from creating the engine, Init or reading Templates shows its message
            // and closes the form. An empty template list also ends here, because setting
            // SelectedIndex to 0 on an empty combo throws.
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                _engine = (T)Activator.CreateInstance(typeof(T));
                string userInfo = _engine.Init();

                // The file button is enabled only once the engine is initialised, since loading an
                // image is only useful for recognition.
                this.imageFromFileButton.Enabled = true;

                int caretIndex = -1;
                string lastScheme = RegistryGUIHelper.Get().GetLastScanifyScheme();
                
                foreach (KeyValuePair<string, string> p in _engine.Templates)
                {
                    int location = this.schemeCombo.Items.Add(new DocRecogTemplateComboItem(p.Key, p.Value));
                    // The saved scheme is matched against template keys; with no match the first
                    // template is selected below.
                    if (lastScheme == p.Key)
                        caretIndex = location;
                }

                this.engineInfoLabel.Text = userInfo;
                this.schemeCombo.SelectedIndex = (caretIndex == -1) ? 0 : caretIndex;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.Close();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Resets everything from the previous recognition before a new image is shown. The photo
        /// box is emptied before _resultPhoto is disposed, so it is never asked to paint a disposed
        /// image.
        /// </summary>
        private void cleanPackageAndUI()
        {
            this.photoPicture.Image = null;

            if (_resultPhoto != null)
            {
                _resultPhoto.Dispose();
                _resultPhoto = null;
            }
            _resultDetails = null;

            // The handler is detached while the text is cleared, so the clearing is not pushed as
            // a correction into a still-selected list item.
            this.correctionRich.TextChanged -= new EventHandler(onCorrectionRichTextChanged);

            this.fieldPicture.BackgroundImage = null;
            this.propsList.Enabled = false;
            this.correctionRich.Text = string.Empty;

            this.photoPicture.Image = null;

            this.propsList.Items.Clear();
            this.applyButton.Enabled = false;
            this.correctionRich.Enabled = false;

            this.correctionRich.TextChanged += new EventHandler(onCorrectionRichTextChanged);

            // Update repaints at once, and GC.Collect reclaims the large bitmaps that were just
            // released.
            this.Update();

            GC.Collect();
        }
        
        private void onPropListSelectedIndexChanged(object sender, EventArgs e)
        {
            // Editing is allowed only when exactly one recognized item is selected; any other
            // selection empties and disables the correction box.
            if ((this.propsList.SelectedItems.Count != 1) || !(this.propsList.SelectedItems[0] is RecognizedListViewItem))
            {
                this.fieldPicture.BackgroundImage = null;
                this.correctionRich.Text = string.Empty;
                this.correctionRich.Enabled = false;
                return;
            }

            RecognizedListViewItem selectedItem = this.propsList.SelectedItems[0] as RecognizedListViewItem;

            // SetupRich loads the item's text while the handler is off, so loading does not count
            // as a user correction.
            this.correctionRich.TextChanged -= new EventHandler(onCorrectionRichTextChanged);               
            selectedItem.SetupRich(this.correctionRich);
            this.fieldPicture.BackgroundImage = selectedItem.Image;
            this.correctionRich.TextChanged += new EventHandler(onCorrectionRichTextChanged);

            this.correctionRich.Enabled = true;
        }

        private void onImageFromFileButton(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Image files|*.bmp;*.jpg;*.jpeg;*.png;|Bitmap files (*.bmp)|*.bmp|JPEG files (*.jpg;*.jpeg)|*.jpg|PNG files (*.png)|*.png";

            // Previous results are cleared only after a file is actually chosen; cancelling the
            // dialog leaves the current image and fields in place.
            if ((ofd.ShowDialog() == DialogResult.OK) && (!string.IsNullOrWhiteSpace(ofd.FileName)) && File.Exists(ofd.FileName))
            {
                this.cleanPackageAndUI();
                _initialImageScanned = false;
                // Image.FromFile keeps the file open until the bitmap is disposed, which happens
                // when changeInitialImage replaces it.
                this.changeInitialImage((Bitmap)Image.FromFile(ofd.FileName));
            }
        }
        
        private void onScanButton(object sender, EventArgs e)
        {                                  
            ScannerComboItem sci = this.scannerCombo.SelectedItem as ScannerComboItem;
            if (sci == null)
                return;

            Bitmap bmp;
            string scanErrorMessage;

            // On failure the message is shown and the current image and results stay untouched,
            // because cleanup runs only after a successful scan.
            if (!scan(sci.Info, out bmp, out scanErrorMessage))
            {
                MessageBox.Show(scanErrorMessage);
                return;
            }
            this.cleanPackageAndUI();
            _initialImageScanned = true;
            this.changeInitialImage(bmp);
        }

        /// <summary>
        /// One colour page at 300 dpi from the scanner's flatbed (WIA item 1), as a bitmap; false
        /// with the scanner's error text when the scan fails.
        /// </summary>
        private bool scan(DeviceInfo info, out Bitmap bmp, out string errorMessage)
        {
            bmp = null;
            errorMessage = null;
            try
            {
                // WIA item collections are 1-based, so index 1 is the device's first item.
                Item item = info.Connect().Items[1];
                // The values travel as objects because set_Value takes them by reference, as the
                // WIA COM interface requires.
                object colorMode = 1, dpi = 300;
                item.Properties[WIA_SCAN_COLOR_MODE].set_Value(ref colorMode);
                item.Properties[WIA_HORIZONTAL_SCAN_RESOLUTION_DPI].set_Value(ref dpi);
                item.Properties[WIA_VERTICAL_SCAN_RESOLUTION_DPI].set_Value(ref dpi);
                var image = (ImageFile)item.Transfer(FormatID.wiaFormatBMP);
                // The scan is copied into a new Bitmap because an image read with Image.FromStream
                // needs its stream for its whole lifetime, and this stream is disposed here.
                using (var ms = new MemoryStream((byte[])image.FileData.get_BinaryData()))
                using (var scanned = Image.FromStream(ms))
                    bmp = new Bitmap(scanned);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the engine on the saved image with the chosen template and lists the fields; the
        /// photo and fields are kept for the person card until Apply.
        /// </summary>
        private void recognize(string imagePath)
        {
            var template = this.schemeCombo.SelectedItem as DocRecogTemplateComboItem;
            // Without a selected template nothing is recognized and the temporary file is left as
            // written.
            if (template == null)
                return;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                List<RecognizedListViewItem> items;
                _resultDetails = _engine.Recognize(imagePath, template.Scheme, out items);
                // Listed items are appended even when no details come back. Apply is enabled, and
                // the photo taken, only when details exist.
                this.propsList.Items.AddRange(items.ToArray());
                this.propsList.Enabled = true;
                if (_resultDetails != null)
                {
                    _resultPhoto = _resultDetails.Photo;
                    this.photoPicture.Image = _resultPhoto;
                    this.applyButton.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void onApplyButton(object sender, EventArgs e)
        {
            // Setting OK tells the caller to read GetResultFields and GetResultPhoto.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private static void drawPassportRects(Graphics gr, RotateFlipType rotateFlip)
        {            
            // For the 90 and 180 degree choices the template strip lies at the right of the
            // rotated scan, so x_shift is 2064 - 1480 = 584; otherwise it is 0. Drawn are the
            // strip outline, a dashed line at half height (y = 1032), and a blue box at x_shift +
            // 80, y 1230, sized 410 by 530.
            int x_shift = ((rotateFlip == RotateFlipType.Rotate90FlipNone) || (rotateFlip == RotateFlipType.Rotate180FlipNone)) ? FULL_WIDTH - PASS_TMP_WIDTH : 0;
            gr.DrawRectangle(new Pen(Color.OrangeRed, 10), x_shift, 0, PASS_TMP_WIDTH, PASS_TMP_HEIGHT);
            gr.DrawLine(new Pen(Color.Black, 10) { DashPattern = new float[] { 5, 5 } },
                x_shift, FULL_HEIGHT / 2, x_shift + PASS_TMP_WIDTH, FULL_HEIGHT / 2);
            gr.DrawRectangle(new Pen(Color.Blue, 10), x_shift + 80, 1230, 410, 530);
        }

        private void updateImage()
        {
            if (_initialImage == null)
                return;
            RotateFlipType rotateType = (this.rotateCombo.SelectedItem as RotateFlipComboItem).RotateFlip;
            // Rotating a clone keeps _initialImage unchanged: choosing 90 and then 180 shows the
            // original turned 180, not 270.
            Image alteredImage = (Image)_initialImage.Clone();
            if (rotateType != RotateFlipType.RotateNoneFlipNone)
                alteredImage.RotateFlip(rotateType);
            // The old preview is detached from the picture box before disposal so the box never
            // holds a disposed image.
            if (passportPicture.Image != null)
            {
                Image formerImage = passportPicture.Image;
                passportPicture.Image = null;
                formerImage.Dispose();
            }
            passportPicture.Image = alteredImage;
            GC.Collect();
        }

        private void changeInitialImage(Bitmap imageToSetup)
        {            
            // The previous source is disposed because the form owns every image passed in here.
            if (_initialImage != null)
            {
                _initialImage.Dispose();
                _initialImage = null;
            }
            _initialImage = imageToSetup;
            this.updateImage();                

            // A null image leaves the rotate and recognize controls as they were.
            if (imageToSetup != null)
            {
                rotateCombo.Enabled = (passportPicture != null);
                recognizeButton.Enabled = (passportPicture != null);
            }
        }
        #endregion

        #region child event handlers
        private void onRotateComboSelectedIndexChanged(object sender, EventArgs e)
        {
            this.updateImage();
        }
               
        private void onRecognizeButton(object sender, EventArgs e)
        {
            if (_initialImage == null)
                return;

            // The temporary JPEG sits next to the executable and is deleted first, so each
            // recognition reads a fresh file.
            string pathimage = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), TEMP_IMAGE_NAME);

            if (File.Exists(pathimage))
                File.Delete(pathimage);

            // A scanned image is cropped to the passport template area before recognition, whereas
            // a file image is saved whole, as rotated in the preview. The crop assumes the scan is at least FULL_WIDTH by
            // FULL_HEIGHT pixels, matching the scan geometry that drawPassportRects outlines.
            if (_initialImageScanned)
            {                
                // 1480 by 2064 at 300 dpi matches the resolution that scan requests.
                Bitmap bmp = new Bitmap(PASS_TMP_WIDTH, PASS_TMP_HEIGHT);
                bmp.SetResolution(300, 300);

                using (Graphics gr = Graphics.FromImage(bmp))
                {
                    var rotateType = (this.rotateCombo.SelectedItem as RotateFlipComboItem).RotateFlip;
                    
                    // The same offset rule as drawPassportRects: after a 90 or 180 degree turn the
                    // strip is copied from x = 584, otherwise from x = 0, always the full 2064
                    // height.
                    bool reverseXBase = (rotateType == RotateFlipType.Rotate90FlipNone) || (rotateType == RotateFlipType.Rotate180FlipNone);
                                        
                    Bitmap scanedImageRotated = (Bitmap)_initialImage.Clone();
                    // Rotation is applied before the crop, so the crop rectangle is in rotated
                    // coordinates.
                    scanedImageRotated.RotateFlip(rotateType);

                    int x_shift = reverseXBase ? FULL_WIDTH - PASS_TMP_WIDTH : 0;                    
                    gr.DrawImage((Image)scanedImageRotated, 0, 0,
                        new Rectangle(x_shift, 0, PASS_TMP_WIDTH, PASS_TMP_HEIGHT),
                        GraphicsUnit.Pixel);
                    
                    scanedImageRotated.Dispose();
                }
                bmp.Save(pathimage, System.Drawing.Imaging.ImageFormat.Jpeg);
                bmp.Dispose();
                bmp = null;

                GC.Collect();
            }
            else passportPicture.Image.Save(pathimage, System.Drawing.Imaging.ImageFormat.Jpeg);

            recognize(pathimage);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes with Cancel and returns true so the key is not processed further.
            if (keyData.Equals(Keys.Escape))
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The chosen template and scanner are saved on every close, whether the dialog was
            // accepted or cancelled.
            if (schemeCombo.SelectedItem != null)
                RegistryGUIHelper.Get().SetLastScanifyScheme((this.schemeCombo.SelectedItem as DocRecogTemplateComboItem).Scheme);

            ScannerComboItem sci = this.scannerCombo.SelectedItem as ScannerComboItem;
            if (sci != null)
                RegistryGUIHelper.Get().SetLastUsedScanner(sci.Info.DeviceID);

            base.OnClosing(e);
        }
        
        private void onCorrectionRichTextChanged(object sender, EventArgs e)
        {
            // Every text change is written into the selected item; the handler is detached
            // wherever the code itself changes the text.
            if ((this.propsList.SelectedItems.Count == 1) && (this.propsList.SelectedItems[0] is RecognizedListViewItem))
                (this.propsList.SelectedItems[0] as RecognizedListViewItem).Correct(this.correctionRich.Text);
        }

		#endregion		
       
        #region Disposer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created non-control resources; the controls themselves are
            // disposed by the base class.
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }        

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.passportPicture = new System.Windows.Forms.PictureBox();
            this.mainSplitter = new System.Windows.Forms.SplitContainer();
            this.pictureLayout = new System.Windows.Forms.TableLayoutPanel();
            this.passportFieldsTable = new System.Windows.Forms.TableLayoutPanel();
            this.photoPicture = new System.Windows.Forms.PictureBox();
            this.gridAndPhotoPanel = new System.Windows.Forms.Panel();
            this.propsList = new AM.GUI.Theme.ColorizedListView();
            this.propNameColumn = new System.Windows.Forms.ColumnHeader();
            this.propValueColumn = new System.Windows.Forms.ColumnHeader();
            this.scanButton = new AM.GUI.Theme.ColorizedButton();
            this.imageFromFileButton = new AM.GUI.Theme.ColorizedButton();
            this.applyButton = new AM.GUI.Theme.ColorizedButton();
            this.scannerCombo = new System.Windows.Forms.ComboBox();
            this.schemeCombo = new System.Windows.Forms.ComboBox();
            this.recognizeButton = new AM.GUI.Theme.ColorizedButton();
            this.rotateLabel = new System.Windows.Forms.Label();
            this.rotateCombo = new System.Windows.Forms.ComboBox();
            this.correctionRich = new System.Windows.Forms.RichTextBox();
            this.engineInfoLabel = new System.Windows.Forms.Label();
            this.fieldPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.passportPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
            this.mainSplitter.Panel1.SuspendLayout();
            this.mainSplitter.Panel2.SuspendLayout();
            this.mainSplitter.SuspendLayout();
            this.pictureLayout.SuspendLayout();
            this.passportFieldsTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.photoPicture)).BeginInit();
            this.gridAndPhotoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fieldPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // passportPicture
            // 
            this.passportPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureLayout.SetColumnSpan(this.passportPicture, 3);
            this.passportPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.passportPicture.Location = new System.Drawing.Point(0, 0);
            this.passportPicture.Margin = new System.Windows.Forms.Padding(0);
            this.passportPicture.Name = "passportPicture";
            this.pictureLayout.SetRowSpan(this.passportPicture, 3);
            this.passportPicture.Size = new System.Drawing.Size(344, 419);
            this.passportPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.passportPicture.TabIndex = 2;
            this.passportPicture.TabStop = false;
            // 
            // mainSplitter
            // 
            this.mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.mainSplitter.Location = new System.Drawing.Point(0, 0);
            this.mainSplitter.Name = "mainSplitter";
            // 
            // mainSplitter.Panel1
            // 
            this.mainSplitter.Panel1.Controls.Add(this.pictureLayout);
            // 
            // mainSplitter.Panel2
            // 
            this.mainSplitter.Panel2.Controls.Add(this.passportFieldsTable);
            this.mainSplitter.Size = new System.Drawing.Size(733, 419);
            this.mainSplitter.SplitterDistance = 344;
            this.mainSplitter.TabIndex = 3;
            // 
            // pictureLayout
            // 
            this.pictureLayout.ColumnCount = 3;
            this.pictureLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pictureLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.pictureLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.pictureLayout.Controls.Add(this.passportPicture, 0, 0);
            this.pictureLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureLayout.Location = new System.Drawing.Point(0, 0);
            this.pictureLayout.Name = "pictureLayout";
            this.pictureLayout.RowCount = 3;
            this.pictureLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pictureLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.pictureLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.pictureLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.pictureLayout.Size = new System.Drawing.Size(344, 419);
            this.pictureLayout.TabIndex = 3;
            // 
            // passportFieldsTable
            // 
            this.passportFieldsTable.ColumnCount = 3;
            this.passportFieldsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 69F));
            this.passportFieldsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.passportFieldsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 89F));
            this.passportFieldsTable.Controls.Add(this.photoPicture, 2, 1);
            this.passportFieldsTable.Controls.Add(this.gridAndPhotoPanel, 0, 0);
            this.passportFieldsTable.Controls.Add(this.scanButton, 2, 3);
            this.passportFieldsTable.Controls.Add(this.imageFromFileButton, 2, 4);
            this.passportFieldsTable.Controls.Add(this.applyButton, 2, 6);
            this.passportFieldsTable.Controls.Add(this.scannerCombo, 0, 3);
            this.passportFieldsTable.Controls.Add(this.schemeCombo, 0, 5);
            this.passportFieldsTable.Controls.Add(this.recognizeButton, 2, 5);
            this.passportFieldsTable.Controls.Add(this.rotateLabel, 0, 4);
            this.passportFieldsTable.Controls.Add(this.rotateCombo, 1, 4);
            this.passportFieldsTable.Controls.Add(this.correctionRich, 0, 1);
            this.passportFieldsTable.Controls.Add(this.engineInfoLabel, 0, 6);
            this.passportFieldsTable.Controls.Add(this.fieldPicture, 0, 2);
            this.passportFieldsTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.passportFieldsTable.Location = new System.Drawing.Point(0, 0);
            this.passportFieldsTable.Name = "passportFieldsTable";
            this.passportFieldsTable.RowCount = 6;
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.passportFieldsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.passportFieldsTable.Size = new System.Drawing.Size(385, 419);
            this.passportFieldsTable.TabIndex = 0;
            // 
            // photoPicture
            // 
            this.photoPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.photoPicture.Location = new System.Drawing.Point(296, 215);
            this.photoPicture.Margin = new System.Windows.Forms.Padding(0);
            this.photoPicture.Name = "photoPicture";
            this.passportFieldsTable.SetRowSpan(this.photoPicture, 2);
            this.photoPicture.Size = new System.Drawing.Size(87, 100);
            this.photoPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.photoPicture.TabIndex = 0;
            this.photoPicture.TabStop = false;
            // 
            // gridAndPhotoPanel
            // 
            this.passportFieldsTable.SetColumnSpan(this.gridAndPhotoPanel, 3);
            this.gridAndPhotoPanel.Controls.Add(this.propsList);
            this.gridAndPhotoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAndPhotoPanel.Location = new System.Drawing.Point(1, 1);
            this.gridAndPhotoPanel.Margin = new System.Windows.Forms.Padding(1);
            this.gridAndPhotoPanel.Name = "gridAndPhotoPanel";
            this.gridAndPhotoPanel.Size = new System.Drawing.Size(383, 213);
            this.gridAndPhotoPanel.TabIndex = 30;
            // 
            // propsList
            // 
            this.propsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.propNameColumn,
            this.propValueColumn});
            this.propsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propsList.Enabled = false;
            this.propsList.FullRowSelect = true;
            this.propsList.GridLines = true;
            this.propsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.propsList.HideSelection = false;
            this.propsList.Location = new System.Drawing.Point(0, 0);
            this.propsList.Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.propsList.MultiSelect = false;
            this.propsList.Name = "propsList";
            this.propsList.ShowItemToolTips = true;
            this.propsList.Size = new System.Drawing.Size(383, 213);
            this.propsList.TabIndex = 29;
            this.propsList.UseCompatibleStateImageBehavior = false;
            this.propsList.View = System.Windows.Forms.View.Details;
            this.propsList.SelectedIndexChanged += new System.EventHandler(this.onPropListSelectedIndexChanged);
            // 
            // propNameColumn
            // 
            this.propNameColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogFieldColumn;
            this.propNameColumn.Width = 100;
            // 
            // propValueColumn
            // 
            this.propValueColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogValueColumn;
            this.propValueColumn.Width = 260;
            // 
            // scanButton
            // 
            this.scanButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scanButton.Enabled = false;
            this.scanButton.Location = new System.Drawing.Point(296, 316);
            this.scanButton.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.scanButton.Name = "scanButton";
            this.scanButton.Size = new System.Drawing.Size(89, 24);
            this.scanButton.TabIndex = 1;
            this.scanButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogScanButton;
            this.scanButton.UseVisualStyleBackColor = true;
            this.scanButton.Click += new System.EventHandler(this.onScanButton);
            // 
            // imageFromFileButton
            // 
            this.imageFromFileButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageFromFileButton.Enabled = false;
            this.imageFromFileButton.Location = new System.Drawing.Point(296, 342);
            this.imageFromFileButton.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.imageFromFileButton.Name = "imageFromFileButton";
            this.imageFromFileButton.Size = new System.Drawing.Size(89, 24);
            this.imageFromFileButton.TabIndex = 3;
            this.imageFromFileButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogFileButton;
            this.imageFromFileButton.UseVisualStyleBackColor = true;
            this.imageFromFileButton.Click += new System.EventHandler(this.onImageFromFileButton);
            // 
            // applyButton
            // 
            this.applyButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.applyButton.Enabled = false;
            this.applyButton.Location = new System.Drawing.Point(296, 394);
            this.applyButton.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(89, 24);
            this.applyButton.TabIndex = 23;
            this.applyButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.onApplyButton);
            // 
            // scannerCombo
            // 
            this.passportFieldsTable.SetColumnSpan(this.scannerCombo, 2);
            this.scannerCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scannerCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.scannerCombo.FormattingEnabled = true;
            this.scannerCombo.Location = new System.Drawing.Point(1, 318);
            this.scannerCombo.Margin = new System.Windows.Forms.Padding(1, 3, 1, 1);
            this.scannerCombo.Name = "scannerCombo";
            this.scannerCombo.Size = new System.Drawing.Size(294, 21);
            this.scannerCombo.TabIndex = 26;
            // 
            // schemeCombo
            // 
            this.passportFieldsTable.SetColumnSpan(this.schemeCombo, 2);
            this.schemeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schemeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.schemeCombo.FormattingEnabled = true;
            this.schemeCombo.Location = new System.Drawing.Point(1, 370);
            this.schemeCombo.Margin = new System.Windows.Forms.Padding(1, 3, 1, 1);
            this.schemeCombo.Name = "schemeCombo";
            this.schemeCombo.Size = new System.Drawing.Size(294, 21);
            this.schemeCombo.TabIndex = 27;
            // 
            // recognizeButton
            // 
            this.recognizeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.recognizeButton.Enabled = false;
            this.recognizeButton.Location = new System.Drawing.Point(296, 368);
            this.recognizeButton.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.recognizeButton.Name = "recognizeButton";
            this.recognizeButton.Size = new System.Drawing.Size(89, 24);
            this.recognizeButton.TabIndex = 29;
            this.recognizeButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogRecogButton;
            this.recognizeButton.UseVisualStyleBackColor = true;
            this.recognizeButton.Click += new System.EventHandler(this.onRecognizeButton);
            // 
            // rotateLabel
            // 
            this.rotateLabel.AutoSize = true;
            this.rotateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rotateLabel.Location = new System.Drawing.Point(0, 341);
            this.rotateLabel.Margin = new System.Windows.Forms.Padding(0);
            this.rotateLabel.Name = "rotateLabel";
            this.rotateLabel.Size = new System.Drawing.Size(69, 26);
            this.rotateLabel.TabIndex = 28;
            this.rotateLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogRotateLabel;
            this.rotateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rotateCombo
            // 
            this.rotateCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rotateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rotateCombo.Enabled = false;
            this.rotateCombo.FormattingEnabled = true;
            this.rotateCombo.Location = new System.Drawing.Point(70, 344);
            this.rotateCombo.Margin = new System.Windows.Forms.Padding(1, 3, 1, 1);
            this.rotateCombo.Name = "rotateCombo";
            this.rotateCombo.Size = new System.Drawing.Size(225, 21);
            this.rotateCombo.TabIndex = 27;
            this.rotateCombo.SelectedIndexChanged += new System.EventHandler(this.onRotateComboSelectedIndexChanged);
            // 
            // correctionRich
            // 
            this.correctionRich.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.passportFieldsTable.SetColumnSpan(this.correctionRich, 2);
            this.correctionRich.Dock = System.Windows.Forms.DockStyle.Fill;
            this.correctionRich.Enabled = false;
            this.correctionRich.Location = new System.Drawing.Point(1, 216);
            this.correctionRich.Margin = new System.Windows.Forms.Padding(1);
            this.correctionRich.Name = "correctionRich";
            this.correctionRich.Size = new System.Drawing.Size(294, 48);
            this.correctionRich.TabIndex = 31;
            this.correctionRich.Text = "";
            // 
            // engineInfoLabel
            // 
            this.passportFieldsTable.SetColumnSpan(this.engineInfoLabel, 2);
            this.engineInfoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.engineInfoLabel.Location = new System.Drawing.Point(1, 394);
            this.engineInfoLabel.Margin = new System.Windows.Forms.Padding(1);
            this.engineInfoLabel.Name = "engineInfoLabel";
            this.engineInfoLabel.Size = new System.Drawing.Size(294, 24);
            this.engineInfoLabel.TabIndex = 32;
            this.engineInfoLabel.Text = "-";
            this.engineInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // fieldPicture
            // 
            this.fieldPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.passportFieldsTable.SetColumnSpan(this.fieldPicture, 2);
            this.fieldPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldPicture.Location = new System.Drawing.Point(0, 265);
            this.fieldPicture.Margin = new System.Windows.Forms.Padding(0);
            this.fieldPicture.Name = "fieldPicture";
            this.fieldPicture.Size = new System.Drawing.Size(296, 50);
            this.fieldPicture.TabIndex = 33;
            this.fieldPicture.TabStop = false;
            // 
            // RecognizeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(733, 419);
            this.Controls.Add(this.mainSplitter);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.scanner_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecognizeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPassportRecogFormCaption;
            ((System.ComponentModel.ISupportInitialize)(this.passportPicture)).EndInit();
            this.mainSplitter.Panel1.ResumeLayout(false);
            this.mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
            this.mainSplitter.ResumeLayout(false);
            this.pictureLayout.ResumeLayout(false);
            this.passportFieldsTable.ResumeLayout(false);
            this.passportFieldsTable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.photoPicture)).EndInit();
            this.gridAndPhotoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fieldPicture)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion

        private IContainer components;
        private System.Windows.Forms.PictureBox passportPicture;
        private System.Windows.Forms.SplitContainer mainSplitter;
        private System.Windows.Forms.Button imageFromFileButton;
        private System.Windows.Forms.Button scanButton;
        private System.Windows.Forms.TableLayoutPanel passportFieldsTable;
        private System.Windows.Forms.PictureBox photoPicture;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.TableLayoutPanel pictureLayout;
        private System.Windows.Forms.Label rotateLabel;
        private System.Windows.Forms.ComboBox rotateCombo;
        private System.Windows.Forms.ComboBox scannerCombo;
        private System.Windows.Forms.Button recognizeButton;
        private System.Windows.Forms.ComboBox schemeCombo;
        private System.Windows.Forms.ListView propsList;
        private System.Windows.Forms.ColumnHeader propNameColumn;
        private System.Windows.Forms.ColumnHeader propValueColumn;
        private System.Windows.Forms.Panel gridAndPhotoPanel;
        private System.Windows.Forms.RichTextBox correctionRich;
        private System.Windows.Forms.Label engineInfoLabel;
        private System.Windows.Forms.PictureBox fieldPicture;

        #endregion

        /// <summary>
        /// Explicit interface implementation, so callers holding an IRecognitionForm open the form
        /// modally and get its DialogResult.
        /// </summary>
        System.Windows.Forms.DialogResult IRecognitionForm.ShowDialog()
        {
            return this.ShowDialog();
        }
    }
}
