/*
 * Starts the Windows Forms debug window with a HidController built from the first command-line
 * argument and startup settings taken from resources; with no arguments it shows an error and
 * exits.
 */
using System;
using System.Windows.Forms;
using DebugForm;
using static Lorroto.Properties.Resources;

namespace Lorroto {
    public class ResourceWrapper : StartupParameters {
        /// <summary>
        /// The Port resource must parse as a ushort, or construction throws.
        /// </summary>
        public ResourceWrapper() : base(ushort.Parse(Port), notifyIcon, LoggerCaption) { }

    }
	static class Program {
	
		[STAThread]
		static void Main(string[] args) {
 			if(args.Length < 1) {
				MessageBox.Show(NoParametersError, ErrorCaption, MessageBoxButtons.OK);
				return;            	
            }
           Application.EnableVisualStyles();
           Application.SetCompatibleTextRenderingDefault(false);
           Application.Run(new DebugForm.DebugForm(new HidController(args[0]),new ResourceWrapper()));
		}


	}
}
