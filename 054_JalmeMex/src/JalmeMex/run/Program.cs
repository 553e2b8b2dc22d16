using DRAREREX.LocalizationForm;
using JaldeRen;
using JalmeMex.run.Devices;
using JalmeMex.run.Properties;
using System;
using System.Windows.Forms;

namespace JalmeMex.run
{
    internal static class Program
    {
        /// <summary>Makes each object of the driver from its INIT by its type; any other type is refused.</summary>
        private static TreeBase createDelegate(DRAREREX.Misc.Msg msg)
        {
            switch (msg.SourceType)
            {
                case Root.ControllerType: return new Controller(msg);
                case Root.DoorType: return new Door(msg);
                case Root.EntranceType: return new Entrance(msg);
                case Root.EntranceGroupType: return new EntranceGroup(msg);
                default: throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(Resources));
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), ushort.Parse(Resources.Port), Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
