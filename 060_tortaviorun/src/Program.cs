using System;
using System.Windows.Forms;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using JaldeRen;
using tortavio.run.Intellect;
using tortavio.run.Intellect.Notices;
using tortavio.run.Properties;

namespace tortavio.run
{
    internal static class Program
    {
        /// <summary>Maps each object type under the root to its class; an unknown type throws.</summary>
        static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case Objects.DEVICE: return new Device(msg);
                default: throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(Resources));
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2460, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
