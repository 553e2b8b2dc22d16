using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace EditorWpf
{
    /// <summary>
    /// The one property window of the editor, made once for the editor's canvas.
    /// </summary>
    internal class SettingsSingleton
    {
        private static SettingsSingleton _instance;

        internal SettingsWindow SettingsWindow { get; private set; }

        private SettingsSingleton(Canvas canvas)
        {
            SettingsWindow = new SettingsWindow(canvas);
        }

        internal static void Init(Canvas canvas)
        {
            if (_instance == null)
            {
                _instance = new SettingsSingleton(canvas);
            }
        }

        internal static SettingsSingleton Get()
        {
            return _instance;
        }
    }

    /// <summary>
    /// Shows the properties of the canvas (no item selected) or of the selected items: the first
    /// item's settings object above, the selection's placement and size below. Closing only hides
    /// it; FinalClose closes it with the main window.
    /// </summary>
    internal class SettingsWindow : Window
    {
        private readonly System.Windows.Forms.PropertyGrid _itemGrid = new System.Windows.Forms.PropertyGrid();
        private readonly System.Windows.Forms.PropertyGrid _placementGrid = new System.Windows.Forms.PropertyGrid();
        private bool _finalClose;

        internal SettingsWindow(Canvas canvas)
        {
            Title = Properties.Resources.SETTINGS_CAPTION_LAYOUT;
            Width = 300;
            Height = 600;
            ShowInTaskbar = false;
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            var itemHost = new WindowsFormsHost { Child = _itemGrid };
            var placementHost = new WindowsFormsHost { Child = _placementGrid };
            Grid.SetRow(placementHost, 1);
            grid.Children.Add(itemHost);
            grid.Children.Add(placementHost);
            Content = grid;
            AdaptLayoutSettings(new LayoutConfig(canvas), 0, 0);
        }

        internal void AdaptLayoutSettings(LayoutConfig config, double minWidth, double minHeight)
        {
            Title = Properties.Resources.SETTINGS_CAPTION_LAYOUT;
            MinCanvasSize = new Size(minWidth, minHeight);
            _itemGrid.SelectedObject = config;
            _placementGrid.SelectedObject = null;
        }

        /// <summary>The size the canvas can't go below without cutting off an item.</summary>
        internal Size MinCanvasSize { get; private set; }

        internal void AdaptItemsSelection(ItemsSelection selection)
        {
            _itemGrid.SelectedObject = selection.IsSingle ? selection.Settings : null;
            _placementGrid.SelectedObject = selection;
        }

        internal void FinalClose()
        {
            _finalClose = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_finalClose)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnClosing(e);
        }
    }
}
