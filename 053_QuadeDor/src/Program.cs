/*
 * Entry point of the Modbus wrapper process. It localizes resources and requires a first
 * command-line argument. It then builds a ModbusRoot from that argument and the node factory, and
 * runs the message loop inside a DebugForm that is given the root.
 */
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using System;
using System.Windows.Forms;
using static JaldeRen.TreeBase;
using DebugForm;
using QuadeDor.Transport;
using QuadeDor.modbuswrapper_run.Protocol;

namespace QuadeDor
{
    internal static class Program
    {
        /// <summary>
        /// Node factory handed to ModbusRoot. The message's SourceType picks the class and the
        /// message goes to its constructor; any other type, ROOT included, throws, so an unknown
        /// node type stops tree building.
        /// </summary>
        private static JaldeRen.TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case ModbusObjects.DEVICE:
                    return new ModbusDevice(msg);
                case ModbusObjects.DESCRETE:
                    return new DiscreteRegister(msg);
                case ModbusObjects.COIL:
                    return new CoilRegister(msg);
                case ModbusObjects.INPUT:
                    return new InputRegister(msg);
                case ModbusObjects.HOLDING:
                    return new HoldingRegister(msg);
                case ModbusObjects.RULE:
                    return new ModbusRule(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }
        [STAThread]
        private static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(modbuswrapper_run.Properties.Resources));
            // Without arguments, a message box is shown and the process exits before any root or
            // window exists.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(modbuswrapper_run.Properties.Resources.LOGGER_CAPTION, modbuswrapper_run.Properties.Resources.ERROR_CAPTION);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var handler = new ModbusRoot(args[0], createDelegate);
            Application.Run(new DebugForm.DebugForm(handler, 2373, modbuswrapper_run.Properties.Resources.notifyIcon_Icon, modbuswrapper_run.Properties.Resources.LOGGER_CAPTION));
        }
    }
}
