/*
 * Places a resizable photo area on an editor canvas, saves its layout to XML and fills it at run
 * time from an incoming message. The constructor stacks an Image and a Border inside the inherited
 * grid and shows a packaged placeholder picture. DeserializeOnCanvas and Serialize round-trip the
 * stretch mode, the stretch direction, the border and the parameter name as attributes. Adapt
 * replaces the picture with base64 bytes from a named message parameter. When no name is set, it
 * uses a .bmp file named after the person ID, and only if that file resolves inside the photo
 * folder. Any failure leaves the image empty.
 */
using DRAREREX.Misc;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace EditorWpf
{
    public class PhotoField : FlexibleControl
    {
        /// <summary>
        /// Drawn over the image with no background, so it only frames the photo; its thickness
        /// starts at zero, which keeps it invisible until it is configured or loaded.
        /// </summary>
        internal readonly Border Border; 
        internal readonly Image ImageControl;
        /// <summary>
        /// An empty or whitespace value makes Adapt switch from message bytes to the photo-folder
        /// file lookup; DeserializeOnCanvas stores an empty string when the attribute is missing.
        /// </summary>
        internal string ParamName { get; set; }
        public PhotoField(Canvas parent, Point position, string paramName, Size? size = null) 
            : base(parent, position, size)
        {
            this.ParamName = paramName;
            this.ImageControl = new Image();
            this.Border = new Border() { BorderThickness = new Thickness(0), VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch, BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Black) };
            this.ImageControl.VerticalAlignment = VerticalAlignment.Stretch;
            this.ImageControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.ImageControl.Source = new BitmapImage(new Uri("pack://application:,,,/EditorWpf;component/Images/photo.png", UriKind.Absolute));
            _mainGrid.MinHeight = 30;
            _mainGrid.MinWidth = 30;
            // Both inserts go to index 0, so the image ends at index 0 and the border at index 1,
            // ahead of any children already in the grid; later children draw on top, which puts
            // the border over the image.
            _mainGrid.Children.Insert(0, Border);
            _mainGrid.Children.Insert(0, ImageControl);
        }
        protected override double DefaultWidth { get { return 120; } }
        protected override double DefaultHeight { get { return 120; } }
        public override object GetConfigObject()
        {
            return new PhotoConfig(this);
        }

        public static PhotoField DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            Tuple<Point, Size> posAndSize = XmlUtils.ExtractPosAndSize(source);
            XAttribute paramNameAttr = source.Attribute("ParamName");
            String paramName = paramNameAttr == null ? String.Empty : paramNameAttr.Value;
            PhotoField res = new PhotoField(canvas, posAndSize.Item1, paramName, posAndSize.Item2);
            var stretches = new System.Windows.Media.Stretch[]
            {
                System.Windows.Media.Stretch.Fill,
                System.Windows.Media.Stretch.None,
                System.Windows.Media.Stretch.Uniform,
                System.Windows.Media.Stretch.UniformToFill
            };

            // The Stretch attribute must be present here. Its text is matched against the enum
            // names that Serialize writes, and an unmatched value falls back to default(Stretch),
            // which is Stretch.None.
            res.ImageControl.Stretch = stretches.FirstOrDefault(s => s.ToString() == source.Attribute("Stretch").Value);

            var directions = new StretchDirection[]
            {
                StretchDirection.Both,
                StretchDirection.DownOnly,
                StretchDirection.UpOnly
            };
            // Same lookup as above; an unmatched value gives default(StretchDirection), which is
            // UpOnly, not Both.
            res.ImageControl.StretchDirection =
                directions.FirstOrDefault(s => s.ToString() == source.Attribute("StretchDirection").Value);
            if (source.Attribute("BorderBrush") != null)
            {
                res.Border.BorderBrush = new SolidColorBrush(XmlUtils.GetColorFromXmlByParam(source, "BorderBrush"));
            }
            if (source.Attribute("BorderThickness") != null)
            {
                res.Border.BorderThickness = XmlUtils.GetThicknessFromXmlByParam(source, "BorderThickness");
            }

            return res;
        }

        public override XElement Serialize()
        {
            XElement res = base.Serialize();
            res.SetAttributeValue("Stretch", ImageControl.Stretch);
            res.SetAttributeValue("StretchDirection", ImageControl.StretchDirection);
            // Relies on the border brush being a SolidColorBrush, as the constructor and
            // DeserializeOnCanvas create it.
            res.SetAttributeValue("BorderBrush", (Border.BorderBrush as SolidColorBrush).Color.ToString());
            res.SetAttributeValue("BorderThickness", Border.BorderThickness);
            res.SetAttributeValue("ParamName", ParamName);
            return res;
        }

        private static BitmapImage imageFormRaw(Byte[] raw)
        {
            using (MemoryStream ms = new MemoryStream(raw))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the MemoryStream can be
                // disposed when the using block ends; Freeze then makes the bitmap read-only and
                // usable from other threads.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = ms;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        private static bool loadImageFormFile(String expectedFileName, out BitmapImage image)
        {
            try
            {
                image = !File.Exists(expectedFileName) ? null : imageFormRaw(File.ReadAllBytes(expectedFileName));
                return image != null;
            }
            catch (Exception)
            {
                image = null;
                return false;
            }
        }

        private static bool isInsideFolder(String folder, String fileName)
        {
            try
            {
                String fullFolder = Path.GetFullPath(folder);
                // The trailing separator stops a sibling folder with the same prefix from passing:
                // with folder C:\app\Photos, the file C:\app\Photos2\7.bmp does not start with
                // C:\app\Photos\ and is rejected.
                if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullFolder += Path.DirectorySeparatorChar;
                }
                // GetFullPath resolves .. segments before the case-insensitive comparison; a path
                // it cannot parse counts as outside.
                return Path.GetFullPath(fileName).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool loadImageFormParam(Msg message, String paramName, out BitmapImage image)
        {
            try
            {
                image = String.IsNullOrEmpty(paramName) || !message.ContainsParam(paramName)
                    ? null
                    : imageFormRaw(Convert.FromBase64String(message.GetParam(paramName)));
                return image != null;
            }
            catch (Exception)
            {
                image = null;
                return false;
            }
        }
        public override void Adapt(Msg message, AdaptSettings settings)
        {
            if (!String.IsNullOrWhiteSpace(ParamName))
            {
                BitmapImage image;
                // A configured parameter name takes precedence, so the file lookup is skipped even
                // when that parameter is absent, and the image is left empty.
                ImageControl.Source = loadImageFormParam(message, ParamName, out image) ? image : null;
                return;
            }
            String photoID = message.GetParam(settings.PERSON_ID_PARAM);
            if (string.IsNullOrWhiteSpace(photoID))
            {
                ImageControl.Source = null;
                return;
            }
            // Both paths climb one level above the application base directory. For example, base
            // C:\app\bin\, folder Photos and ID 42 give C:\app\bin\..\Photos\42.bmp, which
            // resolves to C:\app\Photos\42.bmp.
            String photoFolder = String.Format("{0}..\\{1}\\", AppDomain.CurrentDomain.BaseDirectory,
                settings.PHOTO_FOLDER);
            String expectedFileName = String.Format("{0}..\\{1}\\{2}.bmp", AppDomain.CurrentDomain.BaseDirectory,
                settings.PHOTO_FOLDER, photoID);
            // An ID containing separators or .. can resolve outside the photo folder; such names
            // are refused and the image is cleared.
            if (!isInsideFolder(photoFolder, expectedFileName))
            {
                ImageControl.Source = null;
                return;
            }
            BitmapImage photo;
            ImageControl.Source = loadImageFormFile(expectedFileName, out photo) ? photo : null;
        }
        protected override IEditorItem getClone()
        {
            // The copy is offset 5 units right and down and takes the current rendered size; the
            // nested initializers set the new instance's image and border, and the border brush
            // object is shared.
            return new PhotoField(_parentCanvas, new Point(Canvas.GetLeft(_mainGrid) + 5, Canvas.GetTop(_mainGrid) + 5), ParamName, new Size(_mainGrid.ActualWidth, _mainGrid.ActualHeight))
            {
                ImageControl = { Stretch = this.ImageControl.Stretch, StretchDirection = this.ImageControl.StretchDirection },
                Border = { BorderThickness = Border.BorderThickness, BorderBrush = Border.BorderBrush }

            };
        }

        public override Size GetMinimalSize()
        {
            return new Size(30, 30);
        }
    }
}
