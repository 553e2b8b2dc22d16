/*
 * Starts the Windows Forms host. It localizes resources, requires a first command-line argument
 * and runs a DebugForm around an OptexRoot built from that argument. createChild is the factory
 * the tree uses to build sensor and area nodes.
 */
using DebugForm;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using QuadeDor.run;
using QuadeDor.run.Properties;
using SharpHandlers;
using JaldeRen;
using System;
using System.Windows.Forms;

namespace QuadeDor
{
	internal static class Program
	{
		private static TreeBase createChild( Msg msg )
		{	
			// The type strings match OptexObjects. Any other source type, including the root,
			// throws.
			switch ( msg.SourceType )
			{
			case "OPTEX_RLS50100V"  : return new OptexRLS50100V( msg );
			case "OPTEX_SENSOR"     : return new OptexSensor( msg );
			case "OPTEX_SENSOR_AREA": return new OptexArea( msg );
			default                 : throw new InvalidOperationException( "Wrong intellect tree" );
			}
		}
		
		[STAThread]
		private static void Main( string[] args )
		{
			UILocalizer.Get().LocalizeResource( typeof( Resources ) );
			
			if ( args.GetLength( 0 ) < 1 )
			{
				MessageBox.Show( Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK );
				return;
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );
			Application.Run( new DebugForm.DebugForm( new OptexRoot( args[0] , createChild ), 2232, Resources.notifyIcon, Resources.LoggerCaption ) );
		}
	}
}
