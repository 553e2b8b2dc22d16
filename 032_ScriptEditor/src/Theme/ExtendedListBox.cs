using System.Windows.Forms;

namespace ScriptEditor.Theme
{
    /// <summary>
    /// The debug list: a list box whose entries the look draws (SkinManagerExtended.DrawItem).
    /// </summary>
    public class ExtendedListBox : ListBox
    {
        public ExtendedListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }
    }
}
