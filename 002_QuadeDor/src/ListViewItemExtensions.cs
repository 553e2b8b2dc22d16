/*
 * Updates one subitem's text and strikeout style in place, changing each only when it differs.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QuadeDor
{
    public static class ListViewItemExtensions
    {
        internal static void UpdateSubitem(this ListViewItem item, int index, string value, bool? strikeout = null)
        {
            ListViewItem.ListViewSubItem subItem = item.SubItems[index];
            if (subItem.Text != value)
                subItem.Text = value;
            if (strikeout != null && subItem.Font.Strikeout != strikeout.Value)
                subItem.Font = new Font(subItem.Font, strikeout.Value ? FontStyle.Strikeout : FontStyle.Regular);
        }
    }
}
