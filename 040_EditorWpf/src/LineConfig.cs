/*
 * Property-grid adapter for a drawn line, exposing its stroke color and its thickness clamped to a
 * fixed range.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace EditorWpf
{
    public class LineConfig
    {
        private Line _source;
        public LineConfig (Line line)
        {
            _source = line;
        }

        /// <summary>
        /// The getter needs a SolidColorBrush stroke; the setter replaces the brush.
        /// </summary>
        [LocalizedCategory("CATEGORY_COMMON")]
        [LocalizedDisplayName("DISPLAY_NAME_COLOR")]
        public Color StrokeColor { get => (_source.Stroke as SolidColorBrush).Color; set => _source.Stroke = new SolidColorBrush(value); }

        [LocalizedCategory("CATEGORY_COMMON")]
        [LocalizedDisplayName("DISPLAY_NAME_THICKNESS")]
        public double StrokeThickness { get => _source.StrokeThickness;
            set
            {
                // Clamps to the range 1 to 20: 0.5 becomes 1, 35 becomes 20, and 7 stays 7.
                _source.StrokeThickness = Math.Min(20, Math.Max(1, value));
            }
        }
    }
}
