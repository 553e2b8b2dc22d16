/*
 * Runs a Windows Forms debug host around a RalsalioRoot tree: it localizes resources, requires an
 * id argument, registers the fingerprint and surname fields and the MORPHOLITE_SRV reader type
 * with SprParser, and then shows a DebugForm.
 */
using DebugForm;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using QuadeDor.RalsalioLite_run;
using QuadeDor.RalsalioLite_run.Properties;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadeDor
{
    static class Program
    {
        /// <summary>
        /// Child factory handed to RalsalioRoot; only source type MORPHOLITE_SRV yields a node, and
        /// any other type throws.
        /// </summary>
        private static TreeBase createChild(Msg msg)
        {
            switch(msg.SourceType)
            {
                case "MORPHOLITE_SRV":
                    return new RalsalioLiteServer(msg);
            }
            throw new InvalidOperationException("Bad tree structure");
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            UILocalizer.Get().LocalizeResource(typeof(Resources));
            // args[0] becomes the root id, so with no arguments the program shows an error and
            // exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            var fieldsFP = new Dictionary<int, string> { { 0, "morpholite_fingerprint" }, { 1, "surname" } };
            SprParser.Init(fieldsFP, null, null);
            SprParser.InitReaderTypes(new string[] { "MORPHOLITE_SRV" });
            Application.Run(new DebugForm.DebugForm((TreeBase)new RalsalioRoot(args[0], createChild),
                2345, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
