/*
 * Entry point that first parses a fixed test packet, then localizes resources, checks for a root
 * id argument and runs a debug form hosting the Root tree. createDelegate is the factory the tree
 * uses to build children from their source type.
 */
using System;
using System.Windows.Forms;
using DRAREREX.Misc;
using QuadeDor.jalterex_run.Properties;
using JaldeRen;

namespace QuadeDor
{
    internal static class Program
    {
        /// <summary>
        /// Only the device and rule types are known; any other source type throws, which rejects
        /// the whole tree structure.
        /// </summary>
        private static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "JALTEREX_DEVICE":
                    return new Device(msg);
                case "JALTEREX_RULE":
                    return new Rule(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Protocol.AVLPacketOverTCP testPacket;
            // If the built-in packet does not parse, the program exits silently before any UI is
            // shown.
            if (!Protocol.AVLPacketOverTCP.TryParse(new byte[]
            {
                0, 0, 0, 0, 0, 0, 0, 139, 142, 2, 0, 0, 1, 118, 236, 118, 82, 80, 0, 29, 234, 237, 106, 31, 185, 95, 24, 0, 149, 0, 248, 10,
                0, 0, 0, 0, 0, 8, 0, 2, 0, 21, 5, 0, 179, 0, 0, 6, 0, 66, 59, 197, 0, 17, 255, 219, 0, 18, 0, 4, 0, 19, 251, 254,
                0, 201, 255, 252, 0, 203, 255, 252, 0, 0, 0, 0, 0, 0, 0, 0, 1, 118, 236, 118, 43, 64, 0, 29, 234, 237, 106, 31, 185, 95, 24, 0,
                150, 0, 248, 14, 0, 0, 0, 0, 0, 8, 0, 2, 0, 21, 5, 0, 179, 0, 0, 6, 0, 66, 59, 192, 0, 17, 255, 220, 0, 18, 0, 4,
                0, 19, 252, 0, 0, 201, 255, 252, 0, 203, 255, 252, 0, 0, 0, 0, 0, 0, 2, 0, 0, 246, 15
            }, out testPacket))
            {
                return;
            }
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Resources));
            // The first argument becomes the Root id; without it an error box is shown and the
            // program ends.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2410, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
