/*
 * Property-grid adapter for a placed image: stretch settings go to the Image and border settings
 * to the surrounding Border, with each get and set applied straight to the controls.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace EditorWpf
{
    public class ImageConfig
    {
        private Border _border;
        private Image _source;

        public ImageConfig(Image image, Border border)
        {
            _border = border;
            _source = image;
        }


        [LocalizedCategory("CATEGORY_PLACEMENT")]
        [LocalizedDisplayName("DISPLAY_NAME_TYPE")]
        public Stretch StretchType { get => _source.Stretch; set => _source.Stretch = value; }

        [LocalizedCategory("CATEGORY_PLACEMENT")]
        [LocalizedDisplayName("DISPLAY_NAME_DIRECTION")]
        public StretchDirection Direction { get => _source.StretchDirection; set => _source.StretchDirection = value; }

        /// <summary>
        /// The getter requires the current BorderBrush to be a SolidColorBrush; the setter always
        /// installs a new SolidColorBrush rather than changing the existing one.
        /// </summary>
        [LocalizedCategory("CATEGORY_BORDER")]
        [LocalizedDisplayName("DISPLAY_NAME_COLOR")]
        public Color BorderColor { get => (_border.BorderBrush as SolidColorBrush).Color; set => _border.BorderBrush = new SolidColorBrush(value); }

        [LocalizedCategory("CATEGORY_BORDER")]
        [LocalizedDisplayName("DISPLAY_NAME_THICKNESS")]
        public System.Windows.Thickness BorderWidth { get => _border.BorderThickness; set => _border.BorderThickness = value; }

    }
}
