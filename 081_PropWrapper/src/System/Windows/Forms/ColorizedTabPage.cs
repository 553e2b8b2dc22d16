/*
 * Tab page that takes its background and text colors from ColorScheme.Get() when it is
 * constructed.
 */
using JaldeRen;

namespace System.Windows.Forms
{
    class ColorizedTabPage : TabPage
    {
        internal ColorizedTabPage () 
        {
            this.BackColor = ColorScheme.Get ().TabPageBackColor;
            this.ForeColor = ColorScheme.Get ().TabPageForeColor;
        }
    }
}
