/*
 * Starts the desktop host. The first command-line argument must be the root object id; without it
 * the program shows a message box and exits. Otherwise it runs a DebugForm around a RootObject
 * whose child objects are built by createDelegate.
 */
using DRAREREX.Misc;
using QuadeDor.run;
using QuadeDor.run.Properties;
using SharpHandlers;
using JaldeRen;
using System;
using System.Windows.Forms;

namespace QuadeDor
{
    static class Program
    {
        /// <summary>
        /// Maps each child message's SourceType to its object class. The literals equal the DOOR,
        /// AREA and ZONE constants in ObjectTypes, and any other type, including the root type,
        /// throws.
        /// </summary>
        private static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "ELREDEX_DOOR":
                    return new run.Intellect.Door(msg);
                case "ELREDEX_AREA":
                    return new run.Intellect.Area(msg);
                case "ELREDEX_ZONE":
                    return new run.Intellect.Zone(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.MainObjectParamMissingMessage,
                                Resources.LoggerCaption, MessageBoxButtons.OK);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new RootObject(args[0], createDelegate),
                                                    (ushort)2273,
                                                    Resources.notifyIcon,
                                                    Resources.LoggerCaption));
        }
    }
}
