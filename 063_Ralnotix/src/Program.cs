/*
 * Starts the application. After setting up visual styles and localizing resources, it shows an
 * error and exits when no startup argument is given. Otherwise it runs a DebugForm hosting a Root
 * built from the first argument.
 */
using System;
using System.Windows.Forms;
using DebugForm;
using Ralnotix.run.Properties;
namespace Ralnotix
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Resources));

            if (null == args || args.Length < 1)
            {
                MessageBox.Show(Resources.ErrorNoStartupParameter, 
                                Resources.CaptionError,
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);
                return;
            }
            // Only args[0] is used; any further arguments are ignored.
            Application.Run(new DebugForm.DebugForm(new Root(args[0]), 2399, Resources.AppIcon, "RALNOTIX"));
        }
    }
}
