using System;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;
using Calteto.Properties;

namespace Calteto.Run
{
    internal static class Program
    {
        /// <summary>The handler takes every object of the driver (CALTETO and its doors, encoders, zones).</summary>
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
            Application.Run(new DebugForm.DebugForm(new Calteto(args[0]), new ResourceWrapper()));
        }
    }
}
