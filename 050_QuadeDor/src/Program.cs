using System;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;
using QuadeDor.Base;
using QuadeDor.keywatcher_run;
using QuadeDor.keywatcher_run.Devices;
using QuadeDor.keywatcher_run.Properties;

namespace QuadeDor
{
	internal static class Program
	{
		/// <summary>
		/// Maps each object type of the cabinet to its class; an unknown type makes none.
		/// </summary>
		private class DevicesFactory : IDevicesFactory
		{
			public BaseDevice Create(string type)
			{
				switch (type)
				{
					case KWObjects.ROOT: return new KWRoot();
					case KWObjects.KEY: return new KWKey();
					default: return null;
				}
			}
		}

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
			Application.Run(new DebugForm.DebugForm(new DevicesHandler(args[0], new DevicesFactory()), 2258, Resources.notifyIcon, Resources.LoggerCaption));
		}
	}
}
