/*
 * Provides a clickable button item for the editor canvas whose background is built from two
 * colors, an angle and a brush type, and which round-trips its appearance through XML. Each of the
 * four configuration setters rebuilds the background at once. The constructor and
 * DeserializeOnCanvas write the backing fields directly and rebuild once at the end. Clicks are
 * forwarded through OnClick with ReactID and the caption. getClone copies each serialized setting
 * onto a new button offset from this one.
 */
using DRAREREX.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace EditorWpf
{
    public class SimpleButton : FlexibleControl
    {


        #region Конфигурационные свойства

        /// <summary>
        /// Backing fields for the brush settings; write them directly only when updateBrush is
        /// called afterwards, because nothing else refreshes the background.
        /// </summary>
        private double _gradientAngle;
        private Color _color1;
        private Color _color2;
        private Type _brushType;

        internal String ReactID { get; set; }

        /// <summary>
        /// Used only by the linear gradient; the radial brush ignores it.
        /// </summary>
        internal double GradientAngle
        {
            get { return _gradientAngle; }
            set
            {
                _gradientAngle = value;
                updateBrush();
            }
        }
        internal Color Color1
        {
            get { return _color1; }
            set
            {
                _color1 = value;
                updateBrush();
            }
        }
        internal Color Color2
        {
            get { return _color2; }
            set
            {
                _color2 = value;
                updateBrush();
            }
        }

        /// <summary>
        /// Only SolidColorBrush, LinearGradientBrush and RadialGradientBrush are recognised; any
        /// other type leaves the current background unchanged.
        /// </summary>
        internal Type BrushType
        {
            get { return _brushType; }
            set
            {
                _brushType = value;
                updateBrush();
            }
        }
        /// <summary>
        /// Builds a fresh brush on each call. _buttonControl must already exist, so the setters
        /// above work only once the constructor has created the button.
        /// </summary>
        private void updateBrush()
        {
            if (BrushType == typeof(SolidColorBrush))
            {
                // A solid brush uses Color1 alone; Color2 and the angle stay in their fields and
                // apply again if the type is switched back to a gradient.
                _buttonControl.Background = new SolidColorBrush(Color1);
            }
            else if (BrushType == typeof(LinearGradientBrush))
            {
                // The angle is in degrees; the default 90 runs from Color1 at the top to Color2 at
                // the bottom.
                _buttonControl.Background = new LinearGradientBrush(Color1, Color2, GradientAngle);
            }
            else if (BrushType == typeof(RadialGradientBrush))
            {
                _buttonControl.Background = new RadialGradientBrush(Color1, Color2);
            }
        }
        #endregion

        private Button _buttonControl;

        /// <summary>
        /// Для редактирования контента из конфигуратора
        /// </summary>
        internal Button SourceControl { get { return _buttonControl; } }

        internal event EventHandler<ButtonArgs> OnClick;

        /// <summary>
        /// Toggles only the inner Button, and a disabled Button raises no Click, so OnClick stops
        /// firing.
        /// </summary>
        internal void Enable(bool isEnabled)
        {
            this._buttonControl.IsEnabled = isEnabled;
        }

        public SimpleButton(Canvas parent, Point position, Size? size = null)
            : base(parent, position, size)
        {
            this._buttonControl = new Button();
            this._buttonControl.VerticalAlignment = VerticalAlignment.Stretch;
            this._buttonControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            this._buttonControl.Click += onButtonClicked;

            // The fields are set directly to avoid four brush rebuilds; the single updateBrush at
            // the end applies the default light-gray-to-gray vertical gradient.
            this._brushType = typeof(LinearGradientBrush);
            this._color1 = Colors.LightGray;
            this._color2 = Colors.Gray;
            this._gradientAngle = 90;

            this._buttonControl.Content = Properties.Resources.DEFAULT_BUTTON_NAME;
            this.ReactID = string.Empty;
            _mainGrid.MinHeight = 20;
            _mainGrid.MinWidth = 80;
            // Index 0 places the button ahead of any children already in the grid, so those draw
            // above it.
            _mainGrid.Children.Insert(0, _buttonControl);
            updateBrush();
        }

        private void onButtonClicked(Object sender, RoutedEventArgs e)
        {
            if (OnClick != null)
            {
                // Content that is not a string reaches the handler as a null caption.
                OnClick(this, new ButtonArgs(this.ReactID, _buttonControl.Content as string));
            }
        }

        protected override double DefaultWidth { get { return 100; } }
        protected override double DefaultHeight { get { return 30; } }

        public override object GetConfigObject()
        {
            return new ButtonConfig(this);
        }

        public static SimpleButton DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            Tuple<Point, Size> posAndSize = XmlUtils.ExtractPosAndSize(source);
            SimpleButton res = new SimpleButton(canvas, posAndSize.Item1, posAndSize.Item2);
            // Every attribute read with .Value below must be present.
            res._buttonControl.Content = source.Attribute("Content").Value;
            res._buttonControl.VerticalAlignment = VerticalAlignment.Stretch;
            res._buttonControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            // Serialize stores alignments as integer enum values; for example, Center is 1 in both
            // enums and Stretch is 3.
            res._buttonControl.HorizontalContentAlignment = (HorizontalAlignment)int.Parse(source.Attribute("HorizontalContentAlignment").Value);
            res._buttonControl.VerticalContentAlignment = (VerticalAlignment)int.Parse(source.Attribute("VerticalContentAlignment").Value);
            res.ReactID = source.Attribute("ReactID").Value;
            res._color1 = XmlUtils.GetColorFromXmlByParam(source, "Color1");
            res._color2 = XmlUtils.GetColorFromXmlByParam(source, "Color2");
            // Setting the fields rather than the properties defers the rebuild to the single
            // updateBrush call below.
            res._gradientAngle = XmlUtils.ParseDouble(source.Attribute("GradientAngle").Value);
            // A type name that cannot be resolved keeps the default brush type set by the
            // constructor.
            res._brushType = Type.GetType(source.Attribute("BrushType").Value) ?? res._brushType;
            res.updateBrush();

            res._buttonControl.BorderBrush = new SolidColorBrush(XmlUtils.GetColorFromXmlByParam(source, "BorderBrush"));
            res._buttonControl.BorderThickness = XmlUtils.GetThicknessFromXmlByParam(source, "BorderThickness");
            res._buttonControl.Foreground = new SolidColorBrush(XmlUtils.GetColorFromXmlByParam(source, "Foreground"));
            res._buttonControl.FontSize = XmlUtils.ParseDouble(source.Attribute("FontSize").Value);
            res._buttonControl.FontFamily = new FontFamily(source.Attribute("FontFamily").Value);
            // Stretch and weight are stored as OpenType numbers, for example 5 for Normal stretch
            // and 700 for Bold.
            res._buttonControl.FontStretch = FontStretch.FromOpenTypeStretch(int.Parse(source.Attribute("FontStretch").Value));
            res._buttonControl.FontWeight = FontWeight.FromOpenTypeWeight(int.Parse(source.Attribute("FontWeight").Value));
            // Serialize writes the style by name, which is compared with these three; an unmatched
            // name yields default(FontStyle).
            var fontStyles = new FontStyle[]
            {
                FontStyles.Italic,
                FontStyles.Normal,
                FontStyles.Oblique
            };
            // setter отработает стандартный и определит объект
            res._buttonControl.FontStyle = fontStyles.FirstOrDefault(s => s.ToString() == source.Attribute("FontStyle").Value);

            return res;
        }
        public override XElement Serialize()
        {
            XElement res = base.Serialize();
            res.SetAttributeValue("Content", _buttonControl.Content as string);
            res.SetAttributeValue("ReactID", ReactID);

            res.SetAttributeValue("Color1", _color1.ToString());
            res.SetAttributeValue("Color2", _color2.ToString());
            res.SetAttributeValue("GradientAngle", _gradientAngle);
            // The assembly-qualified name lets Type.GetType in DeserializeOnCanvas find brush
            // types that live outside the calling assembly and mscorlib.
            res.SetAttributeValue("BrushType", _brushType.AssemblyQualifiedName.ToString());

            // Like BorderBrush below, this assumes a SolidColorBrush; DeserializeOnCanvas
            // recreates both as solid brushes.
            res.SetAttributeValue("Foreground", (_buttonControl.Foreground as SolidColorBrush).Color.ToString());
            res.SetAttributeValue("FontFamily", _buttonControl.FontFamily.Source);
            res.SetAttributeValue("FontSize", _buttonControl.FontSize);
            res.SetAttributeValue("FontStretch", _buttonControl.FontStretch.ToOpenTypeStretch());
            res.SetAttributeValue("FontStyle", _buttonControl.FontStyle);
            res.SetAttributeValue("FontWeight", _buttonControl.FontWeight.ToOpenTypeWeight());

            res.SetAttributeValue("HorizontalContentAlignment", (int)_buttonControl.HorizontalContentAlignment);
            res.SetAttributeValue("VerticalContentAlignment", (int)_buttonControl.VerticalContentAlignment);

            res.SetAttributeValue("BorderBrush", (_buttonControl.BorderBrush as SolidColorBrush).Color.ToString());
            res.SetAttributeValue("BorderThickness", _buttonControl.BorderThickness);

            return res;
        }

        protected override IEditorItem getClone()
        {
            // The copy is offset 5 units and takes the current rendered size. Each brush property
            // in the initializer triggers its own rebuild, and the explicit updateBrush afterwards
            // repeats it.
            SimpleButton button = new SimpleButton(_parentCanvas, new Point(Canvas.GetLeft(_mainGrid) + 5, Canvas.GetTop(_mainGrid) + 5),
                new Size(_mainGrid.ActualWidth, _mainGrid.ActualHeight))
            {
                _buttonControl = { Content = this._buttonControl.Content },
                ReactID = this.ReactID,
                Color1 = this.Color1,
                Color2 = this.Color2,
                GradientAngle = this.GradientAngle,
                BrushType = this.BrushType
            };
            button.updateBrush();
            // Brushes and font objects are shared by reference with the source button.
            button._buttonControl.Foreground = this._buttonControl.Foreground;
            button._buttonControl.FontFamily = this._buttonControl.FontFamily;
            button._buttonControl.FontSize = this._buttonControl.FontSize;
            button._buttonControl.FontStretch = this._buttonControl.FontStretch;
            button._buttonControl.FontStyle = this._buttonControl.FontStyle;
            button._buttonControl.FontWeight = this._buttonControl.FontWeight;
            button._buttonControl.HorizontalContentAlignment = this._buttonControl.HorizontalContentAlignment;
            button._buttonControl.VerticalContentAlignment = this._buttonControl.VerticalContentAlignment;
            button._buttonControl.BorderBrush = this._buttonControl.BorderBrush;
            button._buttonControl.BorderThickness = this._buttonControl.BorderThickness;
            return button;
        }

        public override void Adapt(Msg message, AdaptSettings settings)
        {
            // кнопка ничего и ниоткуда не берёт
        }

        /// <summary>
        /// Matches the MinWidth 80 and MinHeight 20 set in the constructor.
        /// </summary>
        public override Size GetMinimalSize()
        {
            return new Size(80, 20);
        }
    }
}
