/*
 * Sets a control's Enabled state through its form's Invoke, so the change runs on that form's UI
 * thread.
 */
using System;
using System.Windows.Forms;

namespace ExtensionLib
{
    static class Utils
    {
        internal static void InvokeSetControlEnabled(Control ctrl, bool isEnabled)
        {
            ctrl.FindForm().Invoke(
                new Action<Control, bool>((x, y) => x.Enabled = y),
                ctrl, isEnabled
            );
        }
    }
}
