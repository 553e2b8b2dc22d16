/*
 * Hosts a WPF canvas on which template items are placed, edited and serialized to an XML string
 * whose root element is TemplateEditor, and loads such strings either for editing or for a
 * read-only show mode. LoadTemplate rebuilds the item list, background, grid and audio from that
 * XML, and GetTemplateData writes the same state back. Undo and redo store these strings through
 * the undo helper, which receives a new entry after each finished action and whenever the
 * serialized state differs at a selection change. Context-menu handlers add items at the last
 * mouse-down point. Selection changes build an ItemsSelection that the move, resize and align
 * calls act on. In show mode items are rescaled when the control resizes and are refreshed from
 * incoming messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using System.Windows.Media;
using System.Windows;
using DRAREREX.Misc;
using Microsoft.Win32;
using System.IO;
using System.Windows.Shapes;
using System.Globalization;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Diagnostics;
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;
using EditorWpf.Properties;

namespace EditorWpf
{
    public partial class ObvetixEditor : UserControl
    {
        /// <summary>
        /// A single player is reused for every playback of template audio, so opening a new file
        /// replaces whatever it was playing.
        /// </summary>
        private MediaPlayer _player;
        /// <summary>
        /// Plain background colour; Colors.Transparent here, together with a decoded layout image,
        /// makes adaptBackground draw the image instead.
        /// </summary>
        private Color _bgColor;
        private BitmapImage _layoutImage;
        /// <summary>
        /// Raw bytes of the background image, kept so they can be written as base64 into template
        /// data; updateLayoutImage rebuilds _layoutImage from them.
        /// </summary>
        private byte[] _layoutImageBytes;
        private UndoHelper _undoHelper;
        /// <summary>
        /// The occurred-event sound is saved or played only when both its file name and its bytes
        /// are non-empty; the expired pair below follows the same rule.
        /// </summary>
        private string _eventOccuredAudioFileName;
        private byte[] _eventOccuredAudioFileBytes;
        private string _eventExpiredAudioFileName;
        private byte[] _eventExpiredAudioFileBytes;

        /// <summary>
        /// Root element name; tryParseTemplateElement rejects XML whose root has any other name.
        /// </summary>
        private const string templateTag = "TemplateEditor";
        private const string widthTag = "width";
        private const string heightTag = "height";
        private const string backgroundTag = "background";
        private const string imageTag = "image";
        private const string gridLinesTag = "grid_lines";
        /// <summary>
        /// Lower bound for the minimum canvas width and height reported to the settings window.
        /// </summary>
        private const double MIN_CANVAS_SIZE = 100;
        private static readonly int THUMB_WIDTH = 487;
        private static readonly int THUMB_HEIGHT = 274;

        /// <summary>
        /// The setter re-renders at once. A non-transparent colour hides any layout image, and
        /// GetTemplateData then stores the colour rather than the image, even though the image
        /// bytes are still held.
        /// </summary>
        internal Color NativeBackgroundColor
        {
            get { return _bgColor; }
            set
            {
                _bgColor = value;
                adaptBackground();
            }
        }

        /// <summary>
        /// Derives colour and image from _layoutImageBytes. Null bytes fall back to the settings'
        /// default colour with no image; otherwise the colour becomes transparent and the bytes are
        /// decoded, so adaptBackground picks an ImageBrush. Because it overwrites _bgColor, any
        /// colour set earlier is lost.
        /// </summary>
        private void updateLayoutImage()
        {
            if (_layoutImageBytes == null)
            {
                _bgColor = Settings.Default.TemplateBackColor;
                _layoutImage = null;
            }
            else
            {
                _bgColor = Colors.Transparent;
                _layoutImage = new BitmapImage();
                _layoutImage.BeginInit();
                _layoutImage.StreamSource = new MemoryStream(_layoutImageBytes);
                _layoutImage.EndInit();
            }

            adaptBackground();
        }

        /// <summary>
        /// A solid brush is used unless the colour is transparent and an image exists. The scroll
        /// viewer always gets this plain brush, and only the canvas gets the grid brush.
        /// GetTemplateData reads the scroll viewer's brush, so the grid never changes what is
        /// saved.
        /// </summary>
        private void adaptBackground()
        {
			Brush brush = (_bgColor != Colors.Transparent || _layoutImage == null) ? (Brush)new SolidColorBrush(_bgColor) : new ImageBrush(_layoutImage);
			// Spacings below 5, including the default 0, draw no grid.
			if (_gridLines < 5)
            {
                mainCanvas.Background = brush;
    			mainScrollViewer.Background = brush;
    			return;
			}
			
		    // Worked example: with _gridLines 10, each 10x10 tile shows the top-left 10x10 corner
		    // of a 50x50 outlined rectangle, which is only its top and left stroke, so tiling
		    // yields lines every 10 units.
		    VisualBrush gridBrush = new VisualBrush();
			gridBrush.TileMode = TileMode.Tile;
			
            gridBrush.Viewport = new Rect(0, 0, _gridLines, _gridLines);
            gridBrush.ViewportUnits = BrushMappingMode.Absolute;
			
            gridBrush.Viewbox = new Rect(0, 0, _gridLines, _gridLines);
			gridBrush.ViewboxUnits = BrushMappingMode.Absolute;

			
			mainScrollViewer.Background = brush;
			gridBrush.Visual = new Rectangle { Stroke = new SolidColorBrush(Colors.DarkGray), StrokeThickness = 0.5, Height = 50, Width = 50 };
			mainCanvas.Background = gridBrush; 
        }

        /// <summary>
        /// The setter redraws the background; ProcessMoveByArrows also uses this spacing as its
        /// arrow step.
        /// </summary>
        internal int GridLines
        {
            get { return _gridLines; }
            set
            {
                _gridLines = value;
                adaptBackground();
            }
        }
        
        /// <summary>
        /// Items on the canvas in creation or load order, which is also the order they are
        /// serialized in; _itemsToPaste holds references recorded by OnBeginCopy, cloned only at
        /// paste time.
        /// </summary>
        private List<IEditorItem> _editorItems = new List<IEditorItem>();
        private List<IEditorItem> _itemsToPaste = new List<IEditorItem>();
        public event EventHandler<ButtonArgs> OnTemplateButtonPressed;
        /// <summary>
        /// Canvas size read from the last loaded template; show-mode scaling divides the current
        /// size by it.
        /// </summary>
        public Size InitialCanvasSize
        {
            get; private set;
        }

        /// <summary>
        /// True after LoadTemplate is called with forShow. Editing entry points then return early,
        /// and template button clicks are forwarded.
        /// </summary>
        internal bool IsShowMode
        {
            get; private set;
        }

        /// <summary>
        /// Each item's rectangle as it was loaded. Show-mode rescaling starts from here rather than
        /// from the current rectangle, so repeated resizes do not compound.
        /// </summary>
        private Dictionary<IEditorItem, Rect> _initialItemsRects = new Dictionary<IEditorItem, Rect>();
        public ObvetixEditor()
        {
            // Required to initialize variables
            InitializeComponent();
            IsShowMode = false;

            _bgColor = Settings.Default.TemplateBackColor;
            _layoutImage = null;
            _layoutImageBytes = null;
            _player = new MediaPlayer();
            _gridLines = 0;
            _itemsSelection = null;
            // Renders the default background before any template is loaded.
            adaptBackground();

            // Turns off anti-aliasing for canvas content so thin lines and edges stay crisp.
            RenderOptions.SetEdgeMode(mainCanvas, EdgeMode.Aliased);
            
			Forms.Application.EnableVisualStyles();
			
			ContextMenu = new ContextMenu();

            MenuItem addElementMenuItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_ADD_ELEMENT };

			MenuItem addTextItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_ADD_TEXT };
            addTextItem.Click += onAddLabel;
            addTextItem.Icon = getIconAsSource(Properties.Resources.icon_label);

			MenuItem addDbFieldItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_ADD_DB_FIELD };
            addDbFieldItem.Click += onAddDbField;
            addDbFieldItem.Icon = getIconAsSource(Properties.Resources.icon_dbfield);

			MenuItem addPhotoItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_ADD_PHOTO };
            addPhotoItem.Click += onAddPhotoField;
            addPhotoItem.Icon = getIconAsSource(Properties.Resources.icon_photo);

            MenuItem addImageItem = new MenuItem {Header = Properties.Resources.MAIN_MENU_ADD_IMAGE};
            addImageItem.Click += onAddImageField;
            addImageItem.Icon = getIconAsSource(Properties.Resources.icon_image);

			MenuItem addCameraItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_ADD_CAMERA };
            addCameraItem.Click += onAddCameraField;
            addCameraItem.Icon = getIconAsSource(Properties.Resources.icon_camera);

			MenuItem addButtonItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_ADD_BUTTON };
            addButtonItem.Click += onAddSimpleButton;
            addButtonItem.Icon = getIconAsSource(Properties.Resources.icon_button);

            MenuItem addBarCodeItem = new MenuItem {Header = Properties.Resources.MAIN_MENU_ADD_BARCODE};
            addBarCodeItem.Click += onAddBarCode;
            addBarCodeItem.Icon = getIconAsSource(Properties.Resources.icon_barcode);

            MenuItem addLineItem = new MenuItem {Header = Properties.Resources.MAIN_MENU_ADD_LINE};
            addLineItem.Click += onAddLineField;
            addLineItem.Icon = getIconAsSource(Properties.Resources.icon_line);

            addElementMenuItem.Items.Add(addTextItem);
			addElementMenuItem.Items.Add(addDbFieldItem);
			addElementMenuItem.Items.Add(addPhotoItem);
            addElementMenuItem.Items.Add(addImageItem);
			addElementMenuItem.Items.Add(addCameraItem);
			addElementMenuItem.Items.Add(addButtonItem);
            addElementMenuItem.Items.Add(addBarCodeItem);
            addElementMenuItem.Items.Add(addLineItem);

			MenuItem setBackgroundMenuItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_BACKGROUND };
            setBackgroundMenuItem.Click += onLayoutImage;

            MenuItem setAudioMenuItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_AUDIO_SETTINGS };
            setAudioMenuItem.Click += onAudioSettings;

            // Paste stays hidden until OnBeginCopy records something to paste, and is hidden again
            // when removed items empty that list.
            _pasteMenuItem = new MenuItem { Header = Properties.Resources.MAIN_MENU_PASTE };
            _pasteMenuItem.Click += onPaste;
            _pasteMenuItem.Visibility = System.Windows.Visibility.Collapsed;

			ContextMenu.Items.Add(addElementMenuItem);
			ContextMenu.Items.Add(setBackgroundMenuItem);
			ContextMenu.Items.Add(setAudioMenuItem);
			ContextMenu.Items.Add(_pasteMenuItem);
        }


        /// <summary>
        /// Selection is stored on each item, so this scans the whole list and returns matches in
        /// list order.
        /// </summary>
        public List<IEditorItem> GetSelectedItems()
        {
            return _editorItems.FindAll(item => item.Selected);
        }

        public Visual GetCanvasVisual()
        {
            return mainCanvas;
        }

        internal Size CanvasSize
        {
            get { return new Size(mainCanvas.ActualWidth, mainCanvas.ActualHeight); }
        }

        /// <summary>
        /// Renders the canvas, centred, into a fixed-size bitmap and shrinks it to fit, then
        /// returns the PNG encoding as base64.
        /// </summary>
        public string GetScreenShotBase64()
        {
            RenderTargetBitmap bmp = new RenderTargetBitmap(THUMB_WIDTH, THUMB_HEIGHT, 96.0, 96.0, PixelFormats.Pbgra32);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                var brush = new VisualBrush(mainCanvas);
                // The position is centred using the actual size, so a canvas smaller than the
                // bitmap sits in the middle with equal margins.
                drawingContext.DrawRectangle(brush, null, new Rect(new Point((THUMB_WIDTH - mainCanvas.ActualWidth) / 2, (THUMB_HEIGHT - mainCanvas.ActualHeight) / 2),
                    new Size(mainCanvas.Width, mainCanvas.Height)));
                    drawingContext.DrawText(new FormattedText("Preview", CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface(new FontFamily("Times New Roman"), FontStyles.Italic, FontWeight.FromOpenTypeWeight(3), FontStretches.Normal),
                    25.0, Brushes.Black), new Point(0, THUMB_HEIGHT));
            }

            // Worked example: a 974x274 canvas gives scx = max(2, 1) = 2 and scale 0.5. The
            // rectangle drawn from x = -243.5 to 730.5 shrinks about the centre 243.5 to 0..487,
            // exactly the bitmap width. Canvases that already fit keep scale 1 and are never
            // enlarged.
            double scx = Math.Max(mainCanvas.ActualWidth / THUMB_WIDTH, mainCanvas.ActualHeight / THUMB_HEIGHT);
            double scale = scx > 1.0 ? 1 / scx : 1.0;


            drawingVisual.Transform = new ScaleTransform(scale,
                scale, THUMB_WIDTH / 2, THUMB_HEIGHT / 2);

            bmp.Render(drawingVisual);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));

            MemoryStream ms = new MemoryStream();
            encoder.Save(ms);

            return Convert.ToBase64String(ms.GetBuffer());
        }

        /// <summary>
        /// Ignored in show mode. Records the click position relative to this control, which the
        /// add-item menu handlers use as the new item's location. A click on bare canvas, rather
        /// than on a child, clears the whole selection.
        /// </summary>
        private void onMainCanvasMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsShowMode)
            {
                return;
            }

            _lastMouseDownPos = e.GetPosition(this);
            
            if (e.OriginalSource == mainCanvas)
            {
                _editorItems.ForEach(i => i.Select(false));
                SelectionChanged();
            }
        }

        /// <summary>
        /// Destroys every selected item and drops it from the list. Then it refreshes the layout
        /// settings with the new minimum canvas size and pushes an undo step. With an empty
        /// selection nothing happens and no undo step is pushed.
        /// </summary>
        public void RemoveSelectedItems()
        {
            var itemsForRemove = GetSelectedItems();
            if (itemsForRemove.Count == 0)
            {
                return;
            }

            itemsForRemove.ForEach(item =>
            {
                item.Destroy();
                _editorItems.Remove(item);
            });

            // Removed items must not be pasted later. Paste is hidden only when this removal
            // emptied the list, not when the list was already empty.
            if (_itemsToPaste.RemoveAll(i => itemsForRemove.Contains(i)) > 0 
                && _itemsToPaste.Count == 0)
            {
                _pasteMenuItem.Visibility = System.Windows.Visibility.Collapsed;
            }

            SettingsSingleton.Get().SettingsWindow.AdaptLayoutSettings(new LayoutConfig(mainCanvas),
                getMinSizeCanvasDimention(true), getMinSizeCanvasDimention(false));

            _undoHelper.Push(GetTemplateData());
        }

        /// <summary>
        /// Stores references to the selected items, not copies. onPaste clones them at paste time,
        /// so edits made to the originals before pasting appear in the copies. An empty selection
        /// still shows Paste, which then adds nothing.
        /// </summary>
        public void OnBeginCopy()
        {
            _itemsToPaste = new List<IEditorItem>(GetSelectedItems());
            _pasteMenuItem.Visibility = System.Windows.Visibility.Visible;
        }
        
        /// <summary>
        /// With a grid spacing above 5, an arrow moves by the spacing and Shift moves by 1;
        /// otherwise an arrow moves by 1 and Shift by 10. For example, with grid 20, Right moves 20
        /// and Shift+Right moves 1. These moves push no undo step themselves; a later
        /// SomeActionEnds or selection change records them.
        /// </summary>
        internal void ProcessMoveByArrows(Key key, bool isShift)
        {
            if(IsShowMode)
            {
                return;
            }

            double arrowStep;
            if (_gridLines > 5)
            {
                arrowStep = isShift ? 1 : _gridLines;
            }
            else
            {
                arrowStep = isShift ? 10 : 1;
            }

            switch (key)
            { 
                case Key.Up:
                    MoveSelection(0, -arrowStep, false);
                    break;
                case Key.Down:
                    MoveSelection(0, arrowStep, false);
                    break;
                case Key.Left:
                    MoveSelection(-arrowStep, 0, false);
                    break;
                case Key.Right:
                    MoveSelection(arrowStep, 0, false);
                    break;
            }
        }

        /// <summary>
        /// Records the current serialized state as a new undo step; called after each edit that
        /// completes in a single action.
        /// </summary>
        internal void SomeActionEnds()
        {
            _undoHelper.Push(GetTemplateData());
        }

        /// <summary>
        /// If the undo helper's current state differs from the canvas, for example after arrow
        /// moves that were not yet pushed, undo first returns to that stored state instead of
        /// stepping further back. Only when the two match does it step back. Loads pass resetHelper
        /// false, so the history survives.
        /// </summary>
        internal void UndoRedoRequest(bool isUndo)
        {
            if (isUndo && _undoHelper.UndoPossible)
            {
                string current = _undoHelper.GetActual();
                if (current != GetTemplateData())
                {
                    LoadTemplate(current, false);
                }
                else
                {
                    LoadTemplate(_undoHelper.Undo(), false);
                }
            }
            else if(!isUndo && _undoHelper.RedoPossible)
            {
                LoadTemplate(_undoHelper.Redo(), false);
            }
        }

        /// <summary>
        /// Returns false in show mode or when no selection has been built. Otherwise the selection
        /// moves within the canvas's actual width and height, and its result is returned.
        /// </summary>
        public bool MoveSelection(double dh, double dv, bool dragFlag = false)
        {
            return !IsShowMode && _itemsSelection != null && _itemsSelection.Move(
                mainCanvas.ActualWidth, mainCanvas.ActualHeight, dh, dv, dragFlag);
        }

        /// <summary>
        /// Alignment counts as a finished action, so it is pushed to undo at once, unlike move and
        /// resize.
        /// </summary>
        internal void AlignSelection(IEditorItem baseItem, AlignmentDirection direction)
        {
            if (!IsShowMode && _itemsSelection != null)
            {
                _itemsSelection.AlignSelection(baseItem, direction);
                SomeActionEnds();
            }
        }

        public bool ResizeSelection(double dh, double dv, VerticalAlignment vAlign, HorizontalAlignment hAlign)
        {
            return !IsShowMode && _itemsSelection != null &&
                _itemsSelection.Resize(mainCanvas.ActualWidth, mainCanvas.ActualHeight, dh, dv, vAlign, hAlign);
        }

        /// <summary>
        /// Returns the largest right (or bottom) edge of any item, but not below MIN_CANVAS_SIZE;
        /// an empty list gives 100. For example, items ending at 80 and 250 give 250, and a single
        /// item ending at 60 gives 100.
        /// </summary>
        private double getMinSizeCanvasDimention(bool isWidth)
        {
            if (isWidth)
            {
                return _editorItems.Count != 0 ? Math.Max(_editorItems.Max(item => item.GetVisualRectangle().Right), MIN_CANVAS_SIZE)  : 100;
            }

            return _editorItems.Count != 0 ? Math.Max(_editorItems.Max(item => item.GetVisualRectangle().Bottom), MIN_CANVAS_SIZE) : 100;
        }

        /// <summary>
        /// Returns false for null or empty text, XML that fails to parse, or a root not named
        /// TemplateEditor. In the last case root is still set to the parsed element, so callers
        /// must check the result before using root.
        /// </summary>
        static private bool tryParseTemplateElement(string templateData, out XElement root)
        {
            root = null;
            if (string.IsNullOrEmpty(templateData))
            {
                return false;
            }

            try
            {
                root = XElement.Parse(templateData);
                return root.Name == templateTag;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the template parses and has a direct child named after SimpleButton's
        /// full type name; nested elements are not searched.
        /// </summary>
        public static bool AreButtonsExists(string templateData)
        {
            XElement root;
            return tryParseTemplateElement(templateData, out root) && !(
                root.Elements().FirstOrDefault(e => e.Name == typeof(SimpleButton).FullName) == null);

        }
        /// <summary>
        /// Collects the non-blank number attributes of CameraField children in document order,
        /// keeping duplicates. A template that fails to parse gives an empty list.
        /// </summary>
        public static List<string> GetTemplateCameras(string templateData)
        {
            List<string> cams = new List<string>();

            XElement root;
            if (tryParseTemplateElement(templateData, out root))
            {
                var fields = root.Elements().Where(e => e.Name == typeof(CameraField).FullName);
                foreach (var camField in fields)
                {
                    var cam_no = camField.Attribute("number");
                    if (cam_no != null && !string.IsNullOrWhiteSpace(cam_no.Value))
                    {
                        cams.Add(cam_no.Value);
                    }
                }
            }

            return cams;
        }

        /// <summary>
        /// Both attributes must be present; otherwise the outputs are an empty array and an empty
        /// string, never null. Invalid base64 throws FormatException to the caller.
        /// </summary>
        static private void loadAudio(string prefix, XElement elem, out byte[] audioBytes, out string fileName)
        {
            var audioData = elem.Attribute(prefix + "_audio_raw");
            var audioFileName = elem.Attribute(prefix + "_audio_file_name");
            audioBytes = new byte[0];
            fileName = String.Empty;
            if (audioData != null && audioFileName != null)
            {
                audioBytes = Convert.FromBase64String(audioData.Value);
                fileName = audioFileName.Value;
            }
        }

        /// <summary>
        /// Returns false with null arrays when the template does not parse. On success both arrays
        /// are non-null but may be empty. Base64 errors from loadAudio are not caught here.
        /// </summary>
        static public bool ExtractTemplateExpiredAudioData(string templateData, out byte[] occuredAudioData, out string occuredFileName,
            out byte[] expiredAudioData, out string expiredFileName)
        {
            occuredAudioData = null;
            occuredFileName = string.Empty;
            expiredAudioData = null;
            expiredFileName = string.Empty;

            XElement root;
            if (!tryParseTemplateElement(templateData, out root))
            {
                return false;
            }
            loadAudio("occured", root, out occuredAudioData, out occuredFileName);
            loadAudio("expired", root, out expiredAudioData, out expiredFileName);
            return true;
        }

        /// <summary>
        /// Writes the attributes only when there are bytes and a non-blank name, so empty audio
        /// leaves no attributes and loadAudio reads it back as empty.
        /// </summary>
        private void saveAudio(string prefix, XElement elem, ref byte[] audioBytes, ref string fileName)
        {
            if (audioBytes != null && audioBytes.Count() > 0 && !string.IsNullOrWhiteSpace(fileName))
            {
                elem.SetAttributeValue(prefix + "_audio_raw", Convert.ToBase64String(audioBytes));
                elem.SetAttributeValue(prefix + "_audio_file_name", fileName); 
            }
       }

        /// <summary>
        /// Serializes canvas size, background (colour or image), grid spacing, audio and each item
        /// in list order. LoadTemplate and the static parsers read this format, and undo handling
        /// compares these strings.
        /// </summary>
        public string GetTemplateData()
        {
            XElement root = new XElement(templateTag);
            root.SetAttributeValue(widthTag, mainCanvas.ActualWidth);
            root.SetAttributeValue(heightTag, mainCanvas.ActualHeight);
            // The scroll viewer holds a SolidColorBrush whenever a colour is shown, so colour
            // takes precedence; the image is saved only while the ImageBrush is in use.
            // Color.ToString yields "#AARRGGBB", which LoadTemplate parses back.
            if (mainScrollViewer.Background is SolidColorBrush)
            {
                root.SetAttributeValue(backgroundTag, (mainScrollViewer.Background as SolidColorBrush).Color.ToString());
            }
            else if (_layoutImageBytes != null && _layoutImageBytes.Count() > 0)
            {
                root.SetAttributeValue(imageTag, Convert.ToBase64String(_layoutImageBytes));
            }

            root.SetAttributeValue(gridLinesTag, _gridLines);

            saveAudio("occured", root, ref _eventOccuredAudioFileBytes, ref _eventOccuredAudioFileName);
            saveAudio("expired", root, ref _eventExpiredAudioFileBytes, ref _eventExpiredAudioFileName);

            _editorItems.ForEach(i => root.Add(i.Serialize()));

            return root.ToString();
        }

        /// <summary>
        /// MediaPlayer opens files by URI, so the bytes are written under their stored name in the
        /// executing assembly's directory and played from there. Nothing happens if the name is
        /// blank or the bytes are empty.
        /// </summary>
        public void PlayAudioOfCurrentTemplate(bool isExpired)
        {
            var filename = isExpired ? _eventExpiredAudioFileName : _eventOccuredAudioFileName;
            var audiofile = isExpired ? _eventExpiredAudioFileBytes : _eventOccuredAudioFileBytes;
            
            if (string.IsNullOrWhiteSpace(filename) || audiofile == null || audiofile.Length == 0)
            {
                return;
            }
            
            var baseDir = System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            // A name that resolves outside that directory, such as "..\x.wav", fails the prefix
            // check, and nothing is written or played. The trailing separator in the prefix stops
            // a sibling directory with the same leading name from matching.
            var temppath = System.IO.Path.GetFullPath(baseDir + "\\" + filename);
            var basePrefix = baseDir.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (!temppath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // An existing file is compared by length only, so a different file of the same size is
            // played as it is.
            if (!File.Exists(temppath) || new FileInfo(temppath).Length != audiofile.Length)
            {
                File.WriteAllBytes(temppath, audiofile);
            }

            // The path is absolute, so it is passed as an absolute Uri.
            _player.Open(new Uri(temppath, UriKind.Absolute));
            _player.Play();
        }

        /// <summary>
        /// Acts only in show mode. It enables or disables every button, lets each item adapt to the
        /// message and settings, then runs the camera refresh callback when one is set.
        /// </summary>
        public void RefreshTemplateData(Msg message, AdaptSettings settings, bool buttonsEnabled)
        {
            if (!IsShowMode)
            {
                return;
            }

            _editorItems.FindAll(e => e is SimpleButton).ForEach(e => (e as SimpleButton).Enable(buttonsEnabled));
            _editorItems.ForEach(i => i.Adapt(message, settings));
            if (settings.DoRefreshAllCameras != null)
            {
                settings.DoRefreshAllCameras();
            }
        }

        /// <summary>
        /// In show mode the canvas follows the control's size, and each item is placed from its
        /// loaded rectangle scaled by the ratio to InitialCanvasSize. For example, a template
        /// loaded at 800x600 in a 400x300 control moves an item at (100,50) sized 200x100 to
        /// (50,25) sized 100x50.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (IsShowMode)
            {
                if (sizeInfo.WidthChanged)
                {
                    mainCanvas.Width = sizeInfo.NewSize.Width;
                }

                if (sizeInfo.HeightChanged)
                {
                    mainCanvas.Height = sizeInfo.NewSize.Height;
                }

                foreach (IEditorItem item in _editorItems)
                {
                    Rect itemRect = _initialItemsRects[item];

                    double widthFactor = sizeInfo.NewSize.Width / InitialCanvasSize.Width;
                    double width = itemRect.Width * widthFactor;
                    double left = itemRect.Left * widthFactor;
                    
                    double heightFactor = sizeInfo.NewSize.Height / InitialCanvasSize.Height;
                    double height = itemRect.Height * heightFactor;
                    double top = itemRect.Top * heightFactor;

                    item.SetLocation(left, top);
                    item.Resize(width, height, VerticalAlignment.Bottom, HorizontalAlignment.Right);
                }
            }

            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Switches mode, clears the selection and grid, resets the background and tears down old
        /// items before parsing, so a failed load leaves an empty canvas with the default
        /// background and returns false. In edit mode the first call creates the undo helper from
        /// this text, and later calls keep the history unless resetHelper is set. A missing width
        /// or height, or bad values, land in the catch block, which traces the error and returns
        /// false.
        /// </summary>
        public bool LoadTemplate(string templateData, bool forShow, bool resetHelper = false)
        {
            IsShowMode = forShow;
            DeselectOthers(null);
            _itemsSelection = null;
            _gridLines = 0;
            if (IsShowMode)
            {
                ContextMenu.Visibility = System.Windows.Visibility.Hidden;
                mainScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                mainScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else if (_undoHelper == null)
            {
                _undoHelper = new UndoHelper(templateData);
            }
            else if (resetHelper)
            {
                _undoHelper.Reset(templateData);
            }

            _initialItemsRects.Clear();

            _bgColor = Settings.Default.TemplateBackColor;
            _layoutImage = null;
            _layoutImageBytes = null;
            adaptBackground();

            // Old buttons are unhooked and cameras freed before Destroy, so discarded buttons stop
            // calling onTemplateButtonClick.
            _editorItems.FindAll(ei => ei is SimpleButton).ForEach(sb => (sb as SimpleButton).OnClick -= onTemplateButtonClick);
            _editorItems.FindAll(i => i is CameraField).ForEach( i => {(i as CameraField).FreeOcx();} );
            _editorItems.ForEach(i => i.Destroy());
            _editorItems.Clear();

            XElement root;
            if (!tryParseTemplateElement(templateData, out root))
            {
                return false;
            }

            try
            {
                mainCanvas.Width = XmlUtils.ParseDouble(root.Attribute(widthTag).Value);
                mainCanvas.Height = XmlUtils.ParseDouble(root.Attribute(heightTag).Value);
                InitialCanvasSize = new Size(mainCanvas.Width, mainCanvas.Height);
            
                var image = root.Attribute(imageTag);
                if (image != null)
                {
                    _bgColor = Colors.Transparent;
                    // The bytes must be set before updateLayoutImage, which decodes them and makes
                    // the colour transparent.
                    _layoutImageBytes = Convert.FromBase64String(image.Value);
                    updateLayoutImage();
                }
                else
                {
                    if (root.Attribute(backgroundTag) == null)
                    {
                        _bgColor = Settings.Default.TemplateBackColor;
                    }
                    else
                    {
                        // Worked example: "#FF102030" parses to 0xFF102030, and BitConverter on a
                        // little-endian machine gives bytes 30, 20, 10, FF. Index 3 is therefore
                        // alpha FF, and indices 2, 1, 0 are red 10, green 20 and blue 30.
                        var clrBytes = BitConverter.GetBytes(int.Parse(root.Attribute(backgroundTag).Value.TrimStart('#'), NumberStyles.HexNumber));
                        _bgColor = Color.FromArgb(clrBytes[3], clrBytes[2], clrBytes[1], clrBytes[0]);
                    }
                }

                // Grid and audio apply only to editing, so show mode leaves the grid at 0 and
                // keeps the audio fields as they were.
                if (!IsShowMode)
                {
                    var gridLines = root.Attribute(gridLinesTag);
                    if (gridLines != null)
                    {
                        _gridLines = int.Parse(gridLines.Value);
                    }
                }

                adaptBackground();

                if (!IsShowMode)
                {
                    loadAudio("occured", root, out _eventOccuredAudioFileBytes, out _eventOccuredAudioFileName);
                    loadAudio("expired", root, out _eventExpiredAudioFileBytes, out _eventExpiredAudioFileName);                    
                }


                // Each child is matched by element name against item class full names. Unknown
                // names leave field null and are skipped. Buttons are hooked up so their clicks
                // can reach OnTemplateButtonPressed in show mode.
                foreach (XElement elem in root.Elements())
                {
                    IEditorItem field = null;

                    if (elem.Name == typeof(DBField).FullName)
                    {
                        field = DBField.DeserializeOnCanvas(elem, mainCanvas);
                    }
                    else if (elem.Name == typeof(CameraField).FullName)
                    {
                        field = CameraField.DeserializeOnCanvas(elem, mainCanvas);
                    }
                    else if (elem.Name == typeof(PhotoField).FullName)
                    {
                        field = PhotoField.DeserializeOnCanvas(elem, mainCanvas);
                    }
                    else if (elem.Name == typeof(SimpleLabel).FullName)
                    {
                        field = SimpleLabel.DeserializeOnCanvas(elem, mainCanvas);
                    }
                    else if (elem.Name == typeof(SimpleButton).FullName)
                    {
                        field = SimpleButton.DeserializeOnCanvas(elem, mainCanvas);
                        (field as SimpleButton).OnClick += onTemplateButtonClick;
                    }
                    else if (elem.Name == typeof(LineControl).FullName)
                    {
                        field = LineControl.DeserializeOnCanvas(elem, mainCanvas);
                    }
                    else if (elem.Name == typeof(ImageField).FullName)
                    {
                        field = ImageField.DeserializeOnCanvas(elem, mainCanvas);
                    }
                    else if (elem.Name == typeof(BarCodeField).FullName)
                    {
                        field = BarCodeField.DeserializeOnCanvas(elem, mainCanvas);
                    }

                    if (field != null)
                    {
                        _editorItems.Add(field);
                        // The rectangle is recorded before any scaling and serves as the base for
                        // every later show-mode resize.
                        _initialItemsRects[field] = field.GetVisualRectangle();
                    }
                }

                // Applies show-mode scaling to the current control size at once instead of waiting
                // for a resize; in edit mode this call only reaches the base method.
                this.OnRenderSizeChanged(new SizeChangedInfo(this, RenderSize, true, true));
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("ewpf: template load failed: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Button clicks are forwarded only in show mode; clicks while editing are ignored.
        /// </summary>
        private void onTemplateButtonClick(object sender, ButtonArgs e)
        {
            if(!IsShowMode)
            {
                return;
            }

            if(OnTemplateButtonPressed != null)
            {
                OnTemplateButtonPressed(sender, e);
            }
        }

        /// <summary>
        /// Deselects every item except me; passing null deselects all. SelectionChanged runs only
        /// when something was actually deselected.
        /// </summary>
        public void DeselectOthers(IEditorItem me)
        {
            List<IEditorItem> otherSelected = _editorItems.FindAll(item => item.Selected && item != me);
            if (otherSelected.Count > 0)
            {
                otherSelected.ForEach(item => item.Select(false));
                SelectionChanged();
            }
        }

        private Point _lastMouseDownPos;
        private MenuItem _pasteMenuItem;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Each add handler places its new item at the last recorded mouse-down point and then
        /// pushes an undo step.
        /// </summary>
        private void onAddLabel(object sender, RoutedEventArgs e)
        {
            _editorItems.Add(new SimpleLabel(mainCanvas, _lastMouseDownPos, null, "name"));
            SomeActionEnds();
        }

        private void onAddDbField(object sender, RoutedEventArgs e)
        {
			_editorItems.Add(new DBField(mainCanvas, _lastMouseDownPos));
            SomeActionEnds();
        }

        private void onAddPhotoField(object sender, RoutedEventArgs e)
        {
			_editorItems.Add(new PhotoField(mainCanvas, _lastMouseDownPos, string.Empty));
            SomeActionEnds();
        }

        private void onAddImageField(object sender, RoutedEventArgs e)
        {
            _editorItems.Add(new ImageField(mainCanvas, _lastMouseDownPos));
            SomeActionEnds();
        }

        private void onAddCameraField(object sender, RoutedEventArgs e)
        {			
            _editorItems.Add(new CameraField(mainCanvas, _lastMouseDownPos, "1", -1, 0, ShowTypes.Stream));
            SomeActionEnds();
        }

		private void onAddSimpleButton(object sender, RoutedEventArgs e)
		{
			_editorItems.Add(new SimpleButton(mainCanvas, _lastMouseDownPos));
            SomeActionEnds();
		}

        private void onAddBarCode(object sender, RoutedEventArgs e)
        {
            _editorItems.Add(new BarCodeField(mainCanvas, _lastMouseDownPos));
            SomeActionEnds();
        }

        private void onAddLineField(object sender, RoutedEventArgs e)
        {
            _editorItems.Add(new LineControl(mainCanvas, _lastMouseDownPos));
            SomeActionEnds();
        }

        /// <summary>
        /// Cancelling changes nothing. A file larger than App.MAX_LAYOUT_IMAGE_WEIGHT bytes is
        /// rejected with an error message. updateLayoutImage still runs afterwards with null bytes,
        /// so any previous background image gives way to the default colour. Any exception is shown
        /// in a message box.
        /// </summary>
        [STAThread]
        private void onLayoutImage(object sender, RoutedEventArgs e)
        {
            try
            {

                OpenFileDialog bgDialog = new OpenFileDialog();
                bgDialog.Filter =
                    "Image files|*.jpeg;*.png;*.jpg" +
                    "|JPEG Files (*.jpeg)|*.jpeg" +
                    "|PNG Files (*.png)|*.png" +
                    "|JPG Files (*.jpg)|*.jpg";
                var result = bgDialog.ShowDialog(System.Windows.Application.Current.MainWindow);

                if (result == null || !result.Value)
                {
                    return;
                }

                _layoutImageBytes = File.ReadAllBytes(bgDialog.FileName);
                if (_layoutImageBytes.Count() > App.MAX_LAYOUT_IMAGE_WEIGHT)
                {
                    _layoutImageBytes = null;
                    Forms.MessageBox.Show(Properties.Resources.IMAGE_SIZE_ERROR_TEXT,
                        Properties.Resources.SOURCE_SIZE_ERROR_CAPTION, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                }
                updateLayoutImage();
                SomeActionEnds();
            }
            catch (Exception ex)
            {
                Forms.MessageBox.Show(ex.ToString());
            }
         }

        /// <summary>
        /// Clones are made on each paste, so pasting twice gives two independent sets. The new
        /// items are selected, but items selected earlier are not deselected.
        /// </summary>
        private void onPaste(object sender, RoutedEventArgs e)
        {
            List<IEditorItem> newItems = _itemsToPaste.Select(i => i.Clone() as IEditorItem).ToList();
            _editorItems.AddRange(newItems);
            newItems.ForEach(ei => ei.Select(true));
            SelectionChanged();
            SomeActionEnds();
        }

        /// <summary>
        /// The dialog's result is not checked: whatever its instances hold afterwards replaces all
        /// four audio fields, and an undo step is pushed.
        /// </summary>
        private void onAudioSettings(object sender, RoutedEventArgs e)
        {
            AudioSettings settings = new AudioSettings(
                _eventOccuredAudioFileName, _eventOccuredAudioFileBytes, _eventExpiredAudioFileName, _eventExpiredAudioFileBytes);

            settings.ShowDialog();

            _eventOccuredAudioFileName = settings.OccuredAudioInstance.FileName;
            _eventExpiredAudioFileName = settings.ExpiredAudioInstance.FileName;
            _eventOccuredAudioFileBytes = settings.OccuredAudioInstance.AudioBytes;
            _eventExpiredAudioFileBytes = settings.ExpiredAudioInstance.AudioBytes;
            
            SomeActionEnds();
        }

        /// <summary>
        /// Seeds the undo history with the current canvas if no template was loaded first. Then it
        /// initializes the settings singleton with the canvas, which SelectionChanged and
        /// RemoveSelectedItems use through Get.
        /// </summary>
        private void onControlLoaded(object sender, RoutedEventArgs e)
        {
            if (_undoHelper == null)
            {
                _undoHelper = new UndoHelper(GetTemplateData());
            }

            SettingsSingleton.Init(mainCanvas);
        }

        internal void ActivateMenu()
        {
            ContextMenu.IsEnabled = true;
        }

        /// <summary>
        /// Built in SelectionChanged for a non-empty selection and cleared only by LoadTemplate, so
        /// it keeps the last selection after items are deselected.
        /// </summary>
        private ItemsSelection _itemsSelection;
        /// <summary>
        /// Grid spacing in canvas units: 0 means off, and values below 5 draw no grid.
        /// </summary>
        private int _gridLines;

        /// <summary>
        /// Converts a GDI+ icon into a WPF Image through an HBITMAP so it can serve as a menu icon.
        /// </summary>
        private Image getIconAsSource(Drawing.Icon icon)
        {
            Image result = new Image();
            result.Source = Imaging.CreateBitmapSourceFromHBitmap(icon.ToBitmap().GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            return result;
        }

        #region Events
        /// <summary>
        /// An empty selection shows the canvas layout settings with the minimum size; otherwise a
        /// fresh ItemsSelection is built and shown. The state is then pushed if it differs from the
        /// undo helper's current one, so moves and resizes still pending get recorded at selection
        /// changes.
        /// </summary>
        internal void SelectionChanged()
        {
            List<IEditorItem> selectedItems = GetSelectedItems();

            if (selectedItems.Count == 0)
            {
                SettingsSingleton.Get().SettingsWindow.AdaptLayoutSettings(new LayoutConfig(mainCanvas), getMinSizeCanvasDimention(true), getMinSizeCanvasDimention(false));

            }
            else
            {
                _itemsSelection = new ItemsSelection(this, selectedItems);
                SettingsSingleton.Get().SettingsWindow.AdaptItemsSelection(_itemsSelection);
            }

            string newState = GetTemplateData();
            if (_undoHelper.GetActual() != newState)
            {
                Trace.WriteLine("push on selection changed");
                _undoHelper.Push(newState);
            }
        }
        #endregion
    }
}
