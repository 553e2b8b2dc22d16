/*
 * Starts the Windows Forms app. It localizes resources first, then checks for a command-line
 * argument; with none it shows an error box and exits. Otherwise it runs a DebugForm around an
 * SNMPRoot that is built from the first argument and the createDelegate factory.
 */
using System;
using System.Windows.Forms;
using JaldeRen;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;

namespace QuadeDor
{
    static class Program
    {
        /*
         * Delegate for mapping received types of instantiables
         */
        static JaldeRen.TreeBase createDelegate(Msg msg)
        {
            // Picks the node class by the message's SourceType. Only DEVICE, CHANNEL, RULE and
            // USER are mapped, so ROOT or any other value reaches the exception.
            switch (msg.SourceType)
            {
                case SnmpObjects.DEVICE:
                    return new SNMPDevice(msg);
                case SnmpObjects.CHANNEL:
                    return new SNMPChannel(msg);
                case SnmpObjects.RULE:
                    return new SNMPRule(msg);                
                case SnmpObjects.USER:
                    return new SNMPUser(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");

            }

        }

        [STAThread]
        static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(snmpwrapper_run.Properties.Resources));

            // Only args[0] is read, and extra arguments are ignored; the return happens before
            // visual styles are set or any form runs.
            if (args.GetLength(0) < 1)
            {
                System.Windows.Forms.MessageBox.Show(snmpwrapper_run.Properties.Resources.NO_PARAMETERS_ERROR, snmpwrapper_run.Properties.Resources.ERROR_CAPTION);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);            
            // createDelegate is passed to SNMPRoot together with args[0]; the form also gets a
            // fixed number, the tray icon and the logger caption from resources.
            Application.Run(new DebugForm.DebugForm(
                        new SNMPRoot(args[0], createDelegate), 2277,
                        snmpwrapper_run.Properties.Resources.notifyIcon_Icon,
                        snmpwrapper_run.Properties.Resources.LOGGER_CAPTION
                ));
        }
    }
}
