/*
 * Starts the module: it localizes the resource strings and shows an error box and exits when no
 * command-line argument is given. Otherwise it runs a DebugForm hosting a Root built from the
 * first argument and the createDelegate factory.
 */
using DebugForm;
using QuadeDor.run.Devices;
using SharpHandlers;
using JaldeRen;
using System;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;
using QuadeDor.run.Properties;

namespace QuadeDor
{
    static class Program
    {
        /// <summary>
        /// Picks the tree node type from the message's SourceType: the device type builds a
        /// HeadDevice, the channel type builds a Channel, and any other type yields null.
        /// </summary>
        private static TreeBase createDelegate(DRAREREX.Misc.Msg msg)
        {
            switch (msg.SourceType) {
                case ("FIBERSENSYS_DEVICE"):
                    return new HeadDevice(msg);
                case ("FIBERSENSYS_CHANNEL"):
                    return new Channel(msg);
            }
            return null;
        }

        [STAThread]
        static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(run.Properties.Resources));
            // GetLength(0) of the one-dimensional args array is its length, so an empty command
            // line stops here before any UI or Root exists.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
#pragma warning disable S2696 // Copy lambda variables into the lambda body

            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate, true, false), 2388, Resources.notifyIcon_Icon, Resources.LoggerCaption));

#pragma warning restore S2696 // Copy lambda variables into the lambda body
        }
    }
}
