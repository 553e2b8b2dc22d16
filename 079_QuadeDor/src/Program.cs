using System;
using System.Windows.Forms;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using JaldeRen;
using QuadeDor.run.Properties;

namespace QuadeDor
{
    internal static class Program
    {
        /// <summary>Maps each object type under the root to its class; an unknown type throws.</summary>
        static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case Device.TYPE: return new Device(msg);
                case Door.TYPE: return new Door(msg);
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
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2479, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
