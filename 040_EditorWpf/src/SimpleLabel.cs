/*
 * Shows a fixed-text label with a light gray background and a border, and messages never change
 * its text. The constructor builds the text block and border and inserts the border at the bottom
 * of the grid. DeserializeOnCanvas and getClone both reuse that constructor, then overwrite the
 * style through XmlUtils. Serialize writes only the position, size and the shared label style.
 */
using DRAREREX.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Xml.Linq;

namespace EditorWpf
{
    public class SimpleLabel : FlexibleControl
    {        
        private TextBlock _textBlock;
        private Border _border;

        /// <summary>
        /// Requires 3 units of height and 20 of width plus the border on each axis; a thickness of
        /// 1 gives a minimum of 22 by 5.
        /// </summary>
        private void resetMinSize()
        {
            _mainGrid.MinHeight = 3 + _border.BorderThickness.Top + _border.BorderThickness.Bottom;
            _mainGrid.MinWidth = 20 + _border.BorderThickness.Left + _border.BorderThickness.Right;
        }

        /// <summary>
        /// Without a text argument the label shows "name".
        /// </summary>
        public SimpleLabel(Canvas parent, Point position, Size? size = null, string text = "name") : base(parent, position, size)
        {                        
            _textBlock = new TextBlock();
            _textBlock.Text = text;
            _textBlock.TextAlignment = TextAlignment.Center;
            _textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            _textBlock.HorizontalAlignment = HorizontalAlignment.Center;

            _border = new Border();
            _border.Background = new SolidColorBrush(Colors.LightGray);
            _border.BorderThickness = new Thickness(1);
            _border.BorderBrush = new SolidColorBrush(Colors.Black);
            _border.Margin = new Thickness(0, 0, 0, 0);
            _border.Child = _textBlock;
            resetMinSize();

            _mainGrid.Children.Insert(0,_border);
        }

        protected override double DefaultWidth => 100;

        protected override double DefaultHeight => 30;

        public override object GetConfigObject()
        {
            return new SimpleLabelConfig(_textBlock, _border);
        }

        public static SimpleLabel DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            var xmlProps = XmlUtils.ExtractPosAndSize(source);
            var result = new SimpleLabel(canvas, xmlProps.Item1, xmlProps.Item2);
            // Overwrites the default style with the saved one, then recomputes the minimum size
            // from the loaded border thickness.
            XmlUtils.DeserializeLabelCommonParams(source, result._border, result._textBlock);
            result.resetMinSize();
            return result;
        }

        public override XElement Serialize()
        {
            var result = base.Serialize();
            XmlUtils.SerializeLabelCommonParams(result, _border, _textBlock);
            return result;
        }
        protected override IEditorItem getClone()
        {
            // The copy is offset by 5 on each axis and takes this label's rendered size; its style
            // is then copied from this label.
            SimpleLabel result = new SimpleLabel(
                _parentCanvas,
                new Point(Canvas.GetLeft(_mainGrid) + 5,
                    Canvas.GetTop(_mainGrid) + 5),
                new Size(_mainGrid.ActualWidth, _mainGrid.ActualHeight)
                );
            XmlUtils.CloneLabelCommonParams(result._border, result._textBlock, _border, _textBlock);
            return result;
        }

        /// <summary>
        /// The label keeps its text whatever message is applied.
        /// </summary>
        public override void Adapt(Msg message, AdaptSettings settings)
        {
            //nothing to do
        }

        public override Size GetMinimalSize()
        {
            return new Size(20, 3);
        }
    }
}
