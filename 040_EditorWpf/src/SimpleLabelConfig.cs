/*
 * Property-grid adapter for a plain label, adding editable text on top of the shared label
 * settings.
 */
using System.Windows.Controls;

namespace EditorWpf
{
    public class SimpleLabelConfig : CommonLabelConfig
    {

        public SimpleLabelConfig (TextBlock textBlock, Border border) : base(textBlock, border)
        {
        }

        /// <summary>
        /// Writes go straight into the TextBlock, with no validation.
        /// </summary>
        [LocalizedCategory("CATEGORY_COMMON")]
        [LocalizedDisplayName("DISAPLY_NAME_TEXT")]
        public string Content { get => _textBlock.Text; set => _textBlock.Text = value; }
    }
}
