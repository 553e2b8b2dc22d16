using System.Windows.Forms;

namespace ScriptEditor.Theme
{
    /// <summary>
    /// What the editor's looks add to the common ones: the debug list's colours and the drawing of its
    /// entries (owner-draw handler).
    /// </summary>
    public interface IThemeExtended
    {
        void ColoringExtendedListBox(ExtendedListBox extendedListBox);
        void DrawItem(object sender, DrawItemEventArgs e);
    }
}
