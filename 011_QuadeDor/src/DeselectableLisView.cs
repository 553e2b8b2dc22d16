/*
 * A list view that passes message 0x201 on only when the mouse is over an item, so that message is
 * dropped over empty space; all other messages go through unchanged.
 */
using System.Windows.Forms;

namespace QuadeDor
{
    internal sealed class DeselectableLisView : ListView
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x201)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (RectangleToScreen(GetItemRect(i)).Contains(MousePosition))
                    {
                        base.WndProc(ref m);
                        return;
                    }
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
