using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ExtensionLib
{
    /// <summary>
    /// UI-thread helpers of the reader window: its card steps run on pool threads.
    /// </summary>
    static class Utils
    {
        private static void invoke(Control ctrl, Action action) => ctrl.FindForm().Invoke(action);

        internal static void InvokeAddTexboxTextwithlb(TextBox textBox, string text)
            => invoke(textBox, () => textBox.AppendText(text + Environment.NewLine));

        internal static void InvokeRemoveTexboxText(TextBox textBox) => invoke(textBox, () => textBox.Clear());

        internal static void InvokeSetTexboxText(TextBox textBox, string text) => invoke(textBox, () => textBox.Text = text);

        internal static void InvokeSetLabelText(Label label, string text) => invoke(label, () => label.Text = text);

        internal static void InvokeSetControlEnabled(Control ctrl, bool isEnabled) => invoke(ctrl, () => ctrl.Enabled = isEnabled);

        internal static bool InvokeHasListBoxItems(ListBox listBox)
        {
            bool has = false;
            invoke(listBox, () => has = listBox.Items.Count > 0);
            return has;
        }

        internal static void InvokeSetListBoxValues(ListBox listBox, List<string> values)
            => invoke(listBox, () => { listBox.Items.Clear(); listBox.Items.AddRange(values.ToArray()); });
    }
}
