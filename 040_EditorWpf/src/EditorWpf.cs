/*
 * Defines three canvas items for the editor: a camera view, a barcode and a picture, plus a small
 * native helper and an event-argument type. Each item builds its visuals inside the `_mainGrid` it
 * inherits from `FlexibleControl`. `Serialize` writes an item's settings as XML attributes, and
 * the matching static `DeserializeOnCanvas` reads them back, falling back to defaults when a value
 * is missing or bad. `Adapt` fills an item with live data from a message and `getClone` makes a
 * copy offset on the canvas. GDI bitmap handles are created for WPF conversion and then released
 * through `WinGDIAPI.DeleteObject`.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Win32;
using DRAREREX.Misc;
using System.IO;
using System.Runtime.InteropServices;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using ZXing.PDF417.Internal;
using ZXing.Client.Result;
using Xceed.Wpf.Toolkit;
using System.Collections.Concurrent;


namespace EditorWpf
{
    /// <summary>
    /// Shows a static camera picture until `Adapt` supplies a Windows Forms camera control, then
    /// shows that control inside a `WindowsFormsHost` instead.
    /// </summary>
    public class CameraField : FlexibleControl
    {
        /// <summary>
        /// Holds the camera control supplied by `Adapt`; it stays hidden while it has no child, and
        /// `FreeOcx` sets it to null.
        /// </summary>
        private WindowsFormsHost _host;
        private System.Windows.Controls.Image _imageControl;

        public string Id { get; set; }
        public int Compression { get; set; }
        public int Stream { get;set; }
        public ShowTypes ShowType { get; set; }

        public CameraField(Canvas parent, Point position, string id, int compression, int stream, ShowTypes showType , Size? size = null)
            : base(parent, position, size)
        {
            Id = id;
            Compression = compression;
            Stream = stream;
            ShowType = showType;

            _imageControl = new System.Windows.Controls.Image();
            // The GDI handle created by GetHbitmap here is passed to DeleteObject once WPF has copied it.
            IntPtr cameraHBitmap = Properties.Resources.camera.GetHbitmap();
            _imageControl.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(cameraHBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            WinGDIAPI.DeleteObject(cameraHBitmap);
            _imageControl.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            _imageControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // These 30-pixel minimums match the size returned by `GetMinimalSize`.
            _mainGrid.MinHeight = 30.0;
            _mainGrid.MinWidth = 30.0;
            _host = new WindowsFormsHost();
            _host.Visibility = System.Windows.Visibility.Hidden;
            // The picture goes in at index 0 so it sits under whatever the base grid already
            // holds, while the host is added last so that it draws on top of the picture when
            // shown.
            _mainGrid.Children.Insert(0, _imageControl);
            _mainGrid.Children.Add(_host);
        }

        protected override double DefaultWidth
        {
            get { return 120; }
        }

        protected override double DefaultHeight
        {
            get { return 120; }
        }

        public override object GetConfigObject()
        {
            return new CameraConfig(this);
        }

        public static CameraField DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            var posSize = XmlUtils.ExtractPosAndSize(source);
            var compressionAttr = source.Attribute("compression");
            int compression = -1;
            // Compression must be an integer from -1 to 5; a missing, non-numeric or out-of-range
            // value such as "7" becomes -1.
            if(compressionAttr == null || !Int32.TryParse(compressionAttr.Value, out compression) || compression < -1 || compression > 5 )
            {
                compression = -1;
            }
            int stream = 0;
            var camStreamAttr = source.Attribute("stream");
            // Stream must be an integer from 0 to 4; anything else, for example "-2", becomes 0.
            if(camStreamAttr == null || !Int32.TryParse(camStreamAttr.Value, out stream) || stream < 0 || stream > 4)
            {
                stream = 0;
            }
            var showTypeAttr = source.Attribute("showType");
            ShowTypes showType;
            // `Enum.TryParse` accepts member names and also numeric strings, including numbers
            // that no member defines; only a missing or unparseable value falls back to `Stream`.
            if(showTypeAttr == null || !Enum.TryParse(showTypeAttr.Value, out showType))
            {
                showType = ShowTypes.Stream;
            }
			// The "number" attribute is read without a null check, so the element must carry it or
			// this line throws.
			return new CameraField(canvas, posSize.Item1, source.Attribute("number").Value, compression, stream, showType, posSize.Item2);
        }

        public override XElement Serialize()
        {
            var item = base.Serialize();
            // The id is written under "number", the same attribute that `DeserializeOnCanvas`
            // reads.
            item.SetAttributeValue("number", Id);
            item.SetAttributeValue("compression", Compression);
            item.SetAttributeValue("stream", Stream);
            item.SetAttributeValue("showType", ShowType);
            return item;
        }

        /// <summary>
        /// Asks the host application for the camera control that matches this item's id, passing
        /// live-stream or archive settings. If `settings` has no lookup delegate, nothing changes.
        /// </summary>
        public override void Adapt(DRAREREX.Misc.Msg message, AdaptSettings settings)
        {
            if(settings.GetCamControlByCamId == null)
            {
                return;
            }
            CamShowSettings camSettings;
            
            if(ShowType == ShowTypes.Stream)
            {
                camSettings = new CamShowSettings(compression: this.Compression, stream: this.Stream);
                
            } else
            {
                DateTime archiveDate;
                DateTime archiveTime;
                // The message must give the date as "dd-MM-yy" and the time as "HH:mm:ss". If
                // either is missing or fails to parse, the archive position becomes the current
                // moment.
                if (! DateTime.TryParseExact(message.GetParam("date"), "dd-MM-yy", null, System.Globalization.DateTimeStyles.None, out archiveDate)
                    || !DateTime.TryParseExact(message.GetParam("time"), "HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out archiveTime))
                {
                    camSettings = new CamShowSettings(archiveDateTime: DateTime.Now);
                }
                else
                {
                    // The date part comes from "date" and the time-of-day part from "time"; adding
                    // the time's `TimeOfDay` joins them into a single timestamp.
                    camSettings = new CamShowSettings(archiveDateTime: archiveDate.Add(archiveTime.TimeOfDay));
                }
                
                
            }
            System.Windows.Forms.UserControl ocx = settings.GetCamControlByCamId(Id, camSettings);
            // The child is replaced only when the lookup returns a different control, so repeated
            // `Adapt` calls with the same control leave the host as it is.
            if (_host.Child != ocx)
            {
                _host.Child = ocx;
            }
            // Exactly one of the two visuals is visible: the host when it has a control, otherwise
            // the placeholder picture. A null lookup result therefore brings the picture back.
            _host.Visibility = _host.Child != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            _imageControl.Visibility = _host.Child != null ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Detaches the hosted control and drops the host, but only when a control is attached.
        /// After this `_host` is null, and `Adapt` dereferences it.
        /// </summary>
        internal void FreeOcx()
        {
            if(_host != null && _host.Child != null) {
                _host.Child = null;
                _host = null;
            }
        }

        protected override IEditorItem getClone()
        {
            // The copy is placed 5 pixels right of and 5 pixels below the original, takes its
            // rendered size and copies all four settings.
            return new CameraField(this._parentCanvas, new Point(Canvas.GetLeft(this._mainGrid) + 5, Canvas.GetTop(this._mainGrid) + 5), this.Id, this.Compression, this.Stream, this.ShowType, new Size(this._mainGrid.ActualWidth, this._mainGrid.ActualHeight));
        }

        public override Size GetMinimalSize()
        {
            return new Size(30, 30);
        }
    }
    /// <summary>
    /// Gives access to the GDI `DeleteObject` call, which this file uses to release the handles
    /// returned by `GetHbitmap` after WPF has copied the pixels.
    /// </summary>
    class WinGDIAPI
    {
        [DllImport("GDI32.dll")]
        internal static extern int DeleteObject(IntPtr hObject);
        public WinGDIAPI()
        { }
    }
    /// <summary>
    /// Draws a barcode with ZXing as the background of a bordered area. At design time it encodes a
    /// sample string; in `Adapt` it encodes text built from a message field.
    /// </summary>
    public class BarCodeField : FlexibleControl
    {
        public string BarCodeSourceExample
        {
            get { return _barCodeSourceExample; }
            // The value is rendered before it is stored. If rendering throws, the exception is
            // rethrown and the old sample is kept. A blank value renders the previous sample but
            // is still stored.
            set {
                Exception getBarCodeBugroundException = updateBarCodeBackground(value);
                if(getBarCodeBugroundException != null)
                {
                    throw getBarCodeBugroundException;
                }
                _barCodeSourceExample = value; 
            }
        }


        private string _barCodeSourceExample;
        /// <summary>
        /// `InitialField` names the message field to encode; the value "custom" means the template
        /// in `CustomField` is used instead.
        /// </summary>
        internal string CustomField;
        internal string InitialField;

        public int BarCodeMargin
        {
            get { return _barCodeMargin; }
            set {
                // Only values below 10 that differ from the current margin are applied and
                // re-rendered; a value such as 12 is silently ignored. Render errors appear only
                // as the tooltip here.
                if(_barCodeMargin != value && value < 10)
                {
                    this._barCodeMargin = value;
                    this.updateBarCodeBackground();
                }
            }
        }
        private int _barCodeMargin;

        public CroppedBarcodeFormat BarCodeFormat
        {
            get { return _barCodeFormat; }
            // Changing the format re-renders the current sample, and a failure in that render is
            // rethrown to the caller after the new format has already been stored.
            set { if (_barCodeFormat != value)
                {
                    _barCodeFormat = value;
                    Exception getBarCodeBugroundException = updateBarCodeBackground(this._barCodeSourceExample);
                    if (getBarCodeBugroundException != null)
                    {
                        throw getBarCodeBugroundException;
                    }
                }
            }
        }
        private CroppedBarcodeFormat _barCodeFormat;

        public bool PureBarcode {
            get { return _pureBarCode; }
            // The flag is stored and re-rendered on every assignment, even when it is unchanged,
            // and any render error is left in the tooltip.
            set { _pureBarCode = value;
                this.updateBarCodeBackground();
            }
        } 
        private bool _pureBarCode;
        private Border _border;

        /// <summary>
        /// Keeps 10 pixels of content inside the border; with a thickness of 1 on each side the
        /// minimums become 12 by 12.
        /// </summary>
        private void resetMinSize()
        {
            this._mainGrid.MinHeight = 10 + this._border.BorderThickness.Top + this._border.BorderThickness.Bottom;
            this._mainGrid.MinWidth = 10 + this._border.BorderThickness.Left + this._border.BorderThickness.Right;
        }

        /// <summary>
        /// Leaves `_border` null. Callers must create the border and insert it into `_mainGrid`
        /// before calling anything that renders or serializes.
        /// </summary>
        private BarCodeField(Canvas parent, Point position, string initialField, string customField, int barCodeMargin, bool pureBarcode, CroppedBarcodeFormat barCodeFormat, string barCodeSourceExample, Size? size) : base(parent, position, size)
        {
            this.InitialField = initialField;
            this.CustomField = customField;
            this._barCodeMargin = barCodeMargin;
            this._barCodeFormat = barCodeFormat;
            this._pureBarCode = pureBarcode;
            this._barCodeSourceExample = barCodeSourceExample;
        }

        /// <summary>
        /// Renders the barcode into the border background and returns the exception from a failed
        /// render, or null on success. The background and tooltip are cleared first, so a failed
        /// render leaves no stale image behind.
        /// </summary>
        private Exception updateBarCodeBackground(string stringSource = null)
        {
            // Forcing a layout pass makes `ActualWidth` and `ActualHeight` current before they are
            // read for the render size.
            this._mainGrid.UpdateLayout();
            // A null or whitespace argument falls back to the stored sample string.
            string sourceString = String.IsNullOrWhiteSpace(stringSource) ? this._barCodeSourceExample : stringSource;
            ZXing.Common.BitMatrix matrix = null;
            System.Drawing.Bitmap bmp = null;
            IntPtr ptrToFreeGDI = IntPtr.Zero;
            this._border.Background = null;
            ToolTipService.SetToolTip(this._mainGrid, null);
            try
            {
                var barcodeWriter = new BarcodeWriter();
                // The cast relies on each `CroppedBarcodeFormat` value having the same number as
                // the ZXing `BarcodeFormat` it stands for.
                barcodeWriter.Format = (BarcodeFormat)this._barCodeFormat;
                // The bitmap is rendered at twice the control's size; before the first layout the
                // defaults are used, giving 400 by 400. The cast happens before the multiply, so a
                // width of 150.6 gives 300.
                if (this._mainGrid.ActualWidth == 0.0 || this._mainGrid.ActualHeight == 0.0)
                {
                    barcodeWriter.Options.Width = (int)DefaultWidth * 2;
                    barcodeWriter.Options.Height = (int)DefaultHeight * 2;
                }
                else
                {
                    barcodeWriter.Options.Width = (int)this._mainGrid.ActualWidth * 2;
                    barcodeWriter.Options.Height = (int)this._mainGrid.ActualHeight * 2;

                }
                barcodeWriter.Options.PureBarcode = this._pureBarCode;
                barcodeWriter.Options.Margin = this._barCodeMargin;
                // Text is encoded as UTF-8, so characters outside ASCII survive in formats that
                // honour the hint.
                barcodeWriter.Options.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
                matrix = barcodeWriter.Encode(sourceString);
                bmp = barcodeWriter.Renderer.Render(matrix, (BarcodeFormat)this._barCodeFormat, sourceString, barcodeWriter.Options);
                ptrToFreeGDI = bmp.GetHbitmap();
                // WPF copies the pixels out of the HBITMAP here, which is why both the bitmap and
                // the handle can be released right after.
                BitmapSource bmpObject = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptrToFreeGDI, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(barcodeWriter.Options.Width, barcodeWriter.Options.Height));
                this._border.Background = new ImageBrush(bmpObject);
            }
            catch (Exception ex)
            {
                // The error message becomes the grid's tooltip and the background is made
                // transparent, so the item shows the failure without throwing.
                ToolTipService.SetToolTip(this._mainGrid, ex.Message);
                this._border.Background = new SolidColorBrush(Colors.Transparent);
                return ex;
            }
            // These releases run only on the success path; the catch returns before reaching them.
            if (bmp != null)
            {
                bmp.Dispose();
            }
            if (ptrToFreeGDI != IntPtr.Zero)
            {
                WinGDIAPI.DeleteObject(ptrToFreeGDI);
            }
            return null;
        }

        /// <summary>
        /// The border is created and inserted before `updateBarCodeBackground`, which writes to
        /// `_border`; the defaults encode the sample "12345670" as a QR code with a margin of 1.
        /// </summary>
        public BarCodeField(Canvas parent, Point position) : base(parent, position, null)
        {
            this.InitialField = "name";
            this.CustomField = String.Empty;
            this._barCodeMargin = 1;
            this._barCodeFormat = CroppedBarcodeFormat.QR_CODE;
            this._pureBarCode = false;
            //borderize
            this._border = new Border();
            this._border.BorderThickness = new Thickness(1);
            this._border.BorderBrush = new SolidColorBrush(Colors.Black);
            
            this._border.Margin = new Thickness(0, 0, 0, 0);

            this._barCodeSourceExample = "12345670";
            this.resetMinSize();
            this._mainGrid.Children.Insert(0, this._border);
            this.updateBarCodeBackground();
        }

        protected override double DefaultWidth
        {
            get { return 200; }
        }

        protected override double DefaultHeight
        {
            get { return 200; }
        }

        public override object GetConfigObject()
        {
            return new BarCodeFieldConfig(this, this._border);
        }

        public static BarCodeField DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            var posSize = XmlUtils.ExtractPosAndSize(source);
            var customFieldAttr = source.Attribute("custom_field");
            var initialFieldAttr = source.Attribute("initial_field");
            var barCodeMargin = source.Attribute("bar_code_margin");
            var pureBarCodeFormat = source.Attribute("pure_bar_code");
            var barCodeFormat = source.Attribute("bar_code_format");
            var barCodeSourceExample = source.Attribute("bar_code_source_example");
            int barCodeMarginInt = 1;
            // A missing margin keeps 1, and an unparseable one is reset to 1 after `TryParse` has
            // set it to 0. Unlike the property setter, no upper limit is applied here.
            if(barCodeMargin != null && !int.TryParse(barCodeMargin.Value, out barCodeMarginInt))
            {
                barCodeMarginInt = 1;
            }
            CroppedBarcodeFormat barCodeFormatValue = CroppedBarcodeFormat.QR_CODE;
            int barCodeFormatValueInt;
            // The format is stored as its integer value, and only numbers that
            // `CroppedBarcodeFormat` defines are accepted; anything else stays QR code.
            if(barCodeFormat != null && int.TryParse(barCodeFormat.Value, out barCodeFormatValueInt) && Enum.IsDefined(typeof(CroppedBarcodeFormat), barCodeFormatValueInt))
            {
                barCodeFormatValue = (CroppedBarcodeFormat)barCodeFormatValueInt;
            }
            var barCodeField = new BarCodeField(canvas,
                posSize.Item1,
                initialFieldAttr == null ? "name" : initialFieldAttr.Value,
                customFieldAttr == null ? String.Empty : customFieldAttr.Value,
                barCodeMarginInt,
                pureBarCodeFormat != null && pureBarCodeFormat.Value == "1",
                barCodeFormatValue,
                barCodeSourceExample == null ? "12345670" : barCodeSourceExample.Value,
                posSize.Item2);
            // The border is built here because the private constructor leaves it null; its colour
            // and thickness come from the saved attributes before the first render.
            barCodeField._border = new Border();
            barCodeField._border.BorderBrush = new SolidColorBrush(XmlUtils.GetColorFromXmlByParam(source, "BorderBrush"));
            barCodeField._border.BorderThickness = XmlUtils.GetThicknessFromXmlByParam(source, "BorderThickness");
            barCodeField.resetMinSize();
            barCodeField._mainGrid.Children.Insert(0, barCodeField._border);
            barCodeField.updateBarCodeBackground();

            return barCodeField;
        }

        public override XElement Serialize()
        {
            var item = base.Serialize();
            item.SetAttributeValue("custom_field", this.CustomField);
            item.SetAttributeValue("initial_field", this.InitialField);
            item.SetAttributeValue("bar_code_margin", this._barCodeMargin);
            item.SetAttributeValue("pure_bar_code", this._pureBarCode ? "1" : "0");
            item.SetAttributeValue("bar_code_format", (int)this._barCodeFormat);
            item.SetAttributeValue("bar_code_source_example", this._barCodeSourceExample);
            // The cast expects the border brush to be a `SolidColorBrush`, which every path in
            // this file that creates a border sets.
            item.SetAttributeValue("BorderBrush", (this._border.BorderBrush as SolidColorBrush).Color.ToString());
            item.SetAttributeValue("BorderThickness", this._border.BorderThickness);
            return item;
        }

        public override void Adapt(DRAREREX.Misc.Msg message, AdaptSettings settings)
        {
            // With no field selected, the barcode is hidden behind a transparent background
            // instead of being encoded.
            if (String.IsNullOrWhiteSpace(InitialField))
            {
                this._border.Background = new SolidColorBrush(Colors.Transparent);
                return;
            }
            // `DBField.PreprocessString` turns the chosen field or custom template into the text
            // to encode. Render failures are reported through the tooltip only.
            if (InitialField == "custom")
            {
                this.updateBarCodeBackground(DBField.PreprocessString(message, CustomField));
            } else
            {
                this.updateBarCodeBackground(DBField.PreprocessString(message, InitialField));
            }
        }

        public override Size GetMinimalSize()
        {
            return new Size(20, 20);
        }

        protected override IEditorItem getClone()
        {
            // The copy is offset by 5 pixels and keeps every barcode setting. It gets its own
            // border with the same brush object and thickness.
            var bc = new BarCodeField(this._parentCanvas, new Point(Canvas.GetLeft(this._mainGrid) + 5, Canvas.GetTop(this._mainGrid) + 5), this.InitialField, this.CustomField, this._barCodeMargin, this._pureBarCode, this._barCodeFormat, this._barCodeSourceExample, new Size(this._mainGrid.ActualWidth, this._mainGrid.ActualHeight));
            bc._border = new Border();
            bc._border.BorderBrush = this._border.BorderBrush;
            bc._border.BorderThickness = this._border.BorderThickness;
            bc.resetMinSize();
            // No render happens here, so the copy's border has no barcode background until a
            // setter or `Adapt` draws one.
            bc._mainGrid.Children.Insert(0, bc._border);
            return bc;
        }
    }
    /// <summary>
    /// Shows a picture loaded from a file chosen through the context menu. The raw bytes are kept
    /// so they can be written to XML as base64.
    /// </summary>
    public class ImageField : FlexibleControl
    {
        private System.Windows.Controls.Image _imageControl;
        private Border _border;
        /// <summary>
        /// `_image` is the decoded picture and `_imageBytes` the file contents it came from; both
        /// are null while the placeholder is shown.
        /// </summary>
        private BitmapImage _image;
        private byte[] _imageBytes;

        public ImageField(Canvas parent, Point position, Size? size = null) : base(parent, position, size)
        {
            this._imageControl = new System.Windows.Controls.Image();

            this._border = new Border();
            this._border.BorderThickness = new Thickness(0);
            this._border.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            this._border.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this._border.BorderBrush = new SolidColorBrush(Colors.Black);
            // Starting with null bytes shows the packaged placeholder picture.
            this.updateImage(null);
            this._imageControl.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this._imageControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            this._mainGrid.MinHeight = 5;
            this._mainGrid.MinWidth = 5;

            MenuItem _browseItem = new MenuItem();
            _browseItem.Header = Properties.Resources.ITEM_MENU_BROWSE_IMAGE;
            _browseItem.Click += onBrowseImage;
            // The browse entry is added only when the base class has given the grid a context
            // menu.
            if(this._mainGrid.ContextMenu != null)
            {
                this._mainGrid.ContextMenu.Items.Add(_browseItem);
            }
            // Both inserts use index 0, so the image control ends up first and the border second,
            // which draws the border over the picture.
            this._mainGrid.Children.Insert(0, this._border);
            this._mainGrid.Children.Insert(0, this._imageControl);
        }

        protected override double DefaultWidth
        {
            get { return 120; }
        }

        protected override double DefaultHeight
        {
            get { return 120; }
        }

        /// <summary>
        /// Replaces the displayed picture with one decoded from `bytes`, or with the placeholder
        /// resource when `bytes` is null; the bytes are stored first so that `Serialize` matches
        /// what is shown.
        /// </summary>
        private void updateImage(byte[] bytes)
        {
            this._imageBytes = bytes;
            if(this._image != null)
            {
                this._image = null;
                GC.Collect();
            }
            if (this._imageBytes != null)
            {
                this._image = new BitmapImage();
                this._image.BeginInit();
                // The stream wraps the stored byte array, and the decoded image is shown as soon
                // as `EndInit` completes.
                this._image.StreamSource = new MemoryStream(_imageBytes);
                this._image.EndInit();
                this._imageControl.Source = this._image;
            }
            else
            {
                this._imageControl.Source = new BitmapImage(new Uri("pack://application:,,,/EditorWpf;component/Images/image_big.png", UriKind.Absolute));
            }
        }

        private void onBrowseImage(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog open = new OpenFileDialog();
                open.Filter = "Image files|*.jpeg;*.png;*.jpg|JPEG Files (*.jpeg)|*.jpeg|PNG Files (*.png)|*.png|JPG Files (*.jpg)|*.jpg";
                // Cancelling or closing the dialog leaves the current picture unchanged.
                if (open.ShowDialog(Application.Current.MainWindow) != true)
                {
                    return;
                }
                var fileContents = System.IO.File.ReadAllBytes(open.FileName);

                // Files larger than `App.MAX_IMAGE_WEIGHT` bytes are rejected: the item falls back
                // to the placeholder and an error box is shown. Any other failure, such as a read
                // error, is shown as the exception text.
                if(fileContents.Count() > App.MAX_IMAGE_WEIGHT)
                {
                    updateImage(null);
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.IMAGE_SIZE_ERROR_TEXT,
                            Properties.Resources.SOURCE_SIZE_ERROR_CAPTION,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
                {
                    updateImage(fileContents);
                }
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }

        }

        public override object GetConfigObject()
        {
            return new ImageConfig(this._imageControl, this._border);
        }

        public static ImageField DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            var posSize = XmlUtils.ExtractPosAndSize(source);
            var img = new ImageField(canvas, posSize.Item1, posSize.Item2);

            var imageBase64Attribute = source.Attribute("Image");
            // A missing "Image" attribute keeps the placeholder; a present one must be valid
            // base64.
            img.updateImage(imageBase64Attribute != null ? Convert.FromBase64String(imageBase64Attribute.Value) : null);
            Stretch[] strecthes = new Stretch[] { Stretch.Fill, Stretch.None, Stretch.Uniform, Stretch.UniformToFill };
            // Stretch values are matched by their enum names as written by `Serialize`; an unknown
            // name yields the enum's default value. The attribute itself must be present.
            img._imageControl.Stretch = strecthes.FirstOrDefault(s => s.ToString() == source.Attribute("Stretch").Value);
            StretchDirection[] directions = new StretchDirection[] { StretchDirection.Both, StretchDirection.DownOnly, StretchDirection.UpOnly };
            img._imageControl.StretchDirection = directions.FirstOrDefault(s => s.ToString() == source.Attribute("StretchDirection").Value);

            if (source.Attribute("BorderBrush") != null)
            {
                img._border.BorderBrush = new SolidColorBrush(XmlUtils.GetColorFromXmlByParam(source, "BorderBrush"));
            }
            if (source.Attribute("BorderThickness") != null)
            {
                img._border.BorderThickness = XmlUtils.GetThicknessFromXmlByParam(source, "BorderThickness");
            }

            return img;
        }

        public override XElement Serialize()
        {
            var item = base.Serialize();
            // The "Image" attribute is written only when real bytes are loaded, so an item that
            // shows the placeholder saves no picture data.
            if(this._imageBytes != null)
            {
                item.SetAttributeValue("Image", Convert.ToBase64String(this._imageBytes));
            }
            item.SetAttributeValue("Stretch", this._imageControl.Stretch);
            item.SetAttributeValue("StretchDirection", this._imageControl.StretchDirection);
            item.SetAttributeValue("BorderBrush", (this._border.BorderBrush as SolidColorBrush).Color.ToString());
            item.SetAttributeValue("BorderThickness", this._border.BorderThickness);
            return item;
        }

        /// <summary>
        /// Builds a decoder of `decoderType` through reflection from a stream, preserving the
        /// source pixel format. Any exception, including the lack of a matching constructor, gives
        /// false and a null decoder.
        /// </summary>
        private bool tryGetDecoder(MemoryStream stream, Type decoderType , out BitmapDecoder decoder)
        {
            try
            {
                decoder = decoderType.GetConstructor(new Type[] { typeof(MemoryStream), typeof(BitmapCreateOptions), typeof(BitmapCacheOption) })
                    .Invoke(new object[] { stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default }) as BitmapDecoder;
                return true;
            } catch
            {
                decoder = null;
                return false;
            }
        }

        /// <summary>
        /// The picture is fixed design content, so the message and settings are ignored.
        /// </summary>
        public override void Adapt(DRAREREX.Misc.Msg message, AdaptSettings settings)
        {
        }

        protected override IEditorItem getClone()
        {
            ImageField imgCopy = new ImageField(this._parentCanvas, new Point(Canvas.GetLeft(this._mainGrid) + 5, Canvas.GetTop(this._mainGrid) + 5), new Size(this._mainGrid.ActualWidth, this._mainGrid.ActualHeight));
            // The copy refers to the same byte array and gets a cloned bitmap. When only the
            // placeholder is shown, the copy keeps its own placeholder.
            imgCopy._imageBytes = this._imageBytes;
            if (this._image != null)
            {
                imgCopy._image = this._image.Clone();
                imgCopy._imageControl.Source = imgCopy._image;
            }
            imgCopy._imageControl.Stretch = this._imageControl.Stretch;
            imgCopy._imageControl.StretchDirection = this._imageControl.StretchDirection;
            imgCopy._border.BorderThickness = this._border.BorderThickness;
            // The border brush object is shared with the original rather than copied.
            imgCopy._border.BorderBrush = this._border.BorderBrush;

            return imgCopy;
        }

        public override Size GetMinimalSize()
        {
            return new Size(5, 5);
        }
    }
    /// <summary>
    /// Event data that pairs a reaction id with a button name; both are set once in the constructor
    /// and read-only afterwards.
    /// </summary>
    public class ButtonArgs : EventArgs
    {
        public string ReactID
        {
            get; private set;
        }
        public string ButtonName
        {
            get; private set;
        }
        public ButtonArgs(string reactId, string name)
        {
            ReactID = reactId;
            ButtonName = name;
        }
    }
}
