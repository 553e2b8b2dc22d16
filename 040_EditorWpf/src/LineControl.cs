using DRAREREX.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace EditorWpf
{
    /// <summary>
    /// Line item: a horizontal line across the middle of its rectangle; colour and thickness come
    /// from the template and ignore incoming messages.
    /// </summary>
    public class LineControl : FlexibleControl
    {
        private Line _line;

        public LineControl(Canvas parent, Point position, Size? size = null) : base(parent, position, size)
        {
            _line = new Line();
            _line.X1 = 0;
            _line.Y1 = 0;
            _line.X2 = 1;
            _line.Y2 = 0;
            _line.Stretch = Stretch.Fill;
            _line.VerticalAlignment = VerticalAlignment.Center;
            _line.HorizontalAlignment = HorizontalAlignment.Stretch;
            _line.Stroke = new SolidColorBrush(Colors.Black);
            _line.StrokeThickness = 1;
            _mainGrid.MinHeight = 3;
            _mainGrid.MinWidth = 10;
            _mainGrid.Children.Insert(0, _line);
        }

        protected override double DefaultWidth => 100;

        protected override double DefaultHeight => 10;

        public override object GetConfigObject()
        {
            return new LineConfig(_line);
        }

        public static LineControl DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            var posSize = XmlUtils.ExtractPosAndSize(source);
            var result = new LineControl(canvas, posSize.Item1, posSize.Item2);
            if (source.Attribute("StrokeColor") != null)
            {
                result._line.Stroke = new SolidColorBrush(XmlUtils.GetColorFromXmlByParam(source, "StrokeColor"));
            }
            if (source.Attribute("StrokeThickness") != null)
            {
                result._line.StrokeThickness = XmlUtils.ParseDouble(source.Attribute("StrokeThickness").Value);
            }
            return result;
        }

        public override XElement Serialize()
        {
            var result = base.Serialize();
            result.SetAttributeValue("StrokeColor", (_line.Stroke as SolidColorBrush).Color.ToString());
            result.SetAttributeValue("StrokeThickness", _line.StrokeThickness);
            return result;
        }

        protected override IEditorItem getClone()
        {
            var result = new LineControl(_parentCanvas,
                new Point(Canvas.GetLeft(_mainGrid) + 5, Canvas.GetTop(_mainGrid) + 5),
                new Size(_mainGrid.ActualWidth, _mainGrid.ActualHeight));
            result._line.Stroke = _line.Stroke;
            result._line.StrokeThickness = _line.StrokeThickness;
            return result;
        }

        public override void Adapt(Msg message, AdaptSettings settings)
        {
        }

        public override Size GetMinimalSize()
        {
            return new Size(10, 3);
        }
    }
}
