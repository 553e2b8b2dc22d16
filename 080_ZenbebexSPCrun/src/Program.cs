/*
 * Starts the program by localizing the resource strings, then requires at least one command-line
 * argument, then runs a DebugForm window built around a Root made from the first argument. Root
 * receives createDelegate as a factory that turns a Msg into a tree node, chosen by its
 * SourceType.
 */
using System;
using System.Windows.Forms;
using Zenbebex.SPC.run.Intellect.Objects;
using DebugForm;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using Zenbebex.SPC.run.Properties;
using SharpHandlers;
using JaldeRen;
using Panel = Zenbebex.SPC.run.Intellect.Objects.Panel;


namespace Zenbebex.SPC.run
{
    static class Program
    {
        /// <summary>
        /// Picks the node class from the message's SourceType. Any unlisted SourceType throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        private static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "ZENBEBEX_GATE":
                    return new Gate(msg);
                case "ZENBEBEX_PANEL":
                    return new Panel(msg);
                case "ZENBEBEX_AREA":
                    return new Area(msg);
                case "ZENBEBEX_ZONE":
                    return new Zone(msg);
                case "ZENBEBEX_OUTPUT":
                    return new Output(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            // load localize resource first
            UILocalizer.Get().LocalizeResource(typeof(Resources));
            // The resources are localized before this check because the error box already reads
            // Resources strings. With no arguments, the program stops after the box and no window
            // opens.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Only args[0] is used. Any further arguments are ignored.
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2355,
                Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
