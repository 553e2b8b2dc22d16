using System.Windows.Controls;
using System.Windows.Media;

namespace EditorWpf
{
    /// <summary>
    /// Property-grid view of whole-canvas settings. The values live on the ObvetixEditor that hosts
    /// the canvas, reached through the canvas's parent ScrollViewer. The canvas must therefore sit
    /// directly inside that chain.
    /// </summary>
    public class LayoutConfig
    {
        private Canvas _source;

        public LayoutConfig (Canvas source)
        {
            _source = source;
        }

        [LocalizedCategory("CATEGORY_COMMON")]
        [LocalizedDisplayName("DISPLAY_NAME_GRID_LINES")]
        public int GridLines { get => (((_source.Parent as ScrollViewer).Parent as ObvetixEditor)).GridLines; set { ((_source.Parent as ScrollViewer).Parent as ObvetixEditor).GridLines = value; } }

        [LocalizedCategory("CATEGORY_COMMON")]
        [LocalizedDisplayName("DISPLAY_NAME_BG_COLOR")]
        public Color Background { get => (((_source.Parent as ScrollViewer).Parent as ObvetixEditor)).NativeBackgroundColor;
            set
            {
                ((_source.Parent as ScrollViewer).Parent as ObvetixEditor).NativeBackgroundColor = value;
            }
        }
    }
}
