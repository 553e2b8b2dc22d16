/*
 * A ToolStripMenuItem that also carries a TabPage, so its click handler can cast the sender to
 * reach that page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    class TabOperationMenuItem: ToolStripMenuItem
    {
        /// <summary>
        /// Set once by the constructor and never changed.
        /// </summary>
        internal TabPage Page { get; private set; }

        internal TabOperationMenuItem(TabPage page,Image image, System.EventHandler handler, string caption) : 
                    base(caption, image, handler)
        {
            Page = page;
        }
    }
}
