/*
 * Property-grid adapter for a photo field. Stretch and border settings are forwarded to the
 * field's ImageControl and Border, and the parameter name is forwarded to the field itself.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace EditorWpf
{
    public class PhotoConfig
    {
        private readonly PhotoField _field;

        public PhotoConfig(PhotoField photoField)
        {
            _field = photoField;
        }

        [LocalizedCategory("CATEGORY_PLACEMENT")]
        [LocalizedDisplayName("DISPLAY_NAME_TYPE")]
        public Stretch StretchType { get => _field.ImageControl.Stretch; set => _field.ImageControl.Stretch = value; }

        [LocalizedCategory("CATEGORY_PLACEMENT")]
        [LocalizedDisplayName("DISPLAY_NAME_DIRECTION")]
        public StretchDirection Direction { get => _field.ImageControl.StretchDirection; set => _field.ImageControl.StretchDirection = value; }

        /// <summary>
        /// The getter requires the field's border brush to be a SolidColorBrush; the setter
        /// replaces the brush.
        /// </summary>
        [LocalizedCategory("CATEGORY_BORDER")]
        [LocalizedDisplayName("DISPLAY_NAME_COLOR")]
        public Color BorderColor { get => (_field.Border.BorderBrush as SolidColorBrush).Color; set => _field.Border.BorderBrush = new SolidColorBrush(value); }

        [LocalizedCategory("CATEGORY_BORDER")]
        [LocalizedDisplayName("DISPLAY_NAME_THICKNESS")]
        public System.Windows.Thickness BorderWidth { get => _field.Border.BorderThickness; set => _field.Border.BorderThickness = value; }

        [LocalizedCategory("CATEGORY_OTHER")]
        [LocalizedDisplayName("DISPLAY_NAME_PARAMETER")]
        public string ParamName { get => _field.ParamName; set { _field.ParamName = value; } }
    }
}
