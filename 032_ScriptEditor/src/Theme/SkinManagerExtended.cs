/*
 * Skin manager that adds theming for ExtendedListBox and forwards owner-draw list events to the
 * current theme. Both do this only when that theme implements IThemeExtended, and otherwise do
 * nothing.
 */
using System.Windows.Forms;
using WinformColoring;

namespace ScriptEditor.Theme
{
    public class SkinManagerExtended:SkinManager
    {
        public SkinManagerExtended(Form form, System.Resources.ResourceManager resourceManager) : base(form, resourceManager)
        {

        }

        protected override void SetTheme(Control control, object theme)
        {
            if (theme is IThemeExtended)
            {
                var themeEx = (IThemeExtended)theme;
                // This matches on the exact runtime type name, so a subclass of ExtendedListBox
                // falls to the default case.
                switch (control.GetType().Name)
                {
                    case nameof(ExtendedListBox):
                        themeEx.ColoringExtendedListBox(control as ExtendedListBox);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The signature fits DrawItemEventHandler, so this can be attached to a list's DrawItem
        /// event.
        /// </summary>
        public void DrawItem(object sender, DrawItemEventArgs e)
        {
            if (Theme is IThemeExtended)
            {
                var themeEx = (IThemeExtended)Theme;
                themeEx.DrawItem(sender, e);
            }
        }
    }
}
