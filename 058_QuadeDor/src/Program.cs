/*
 * Starts the driver process by localizing resources, registering the native API callbacks, loading
 * the event interpretation table and setting up SprParser's field maps. It then runs a DebugForm
 * hosting a Root built from the first command-line argument. Root builds each child through
 * createDelegate from the child's SourceType. Any exception during startup is shown in a message
 * box, and Main then returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DebugForm;
using QuadeDor.paradox_run;
using SharpHandlers;
using JaldeRen;
using JaldeRen.Extensions;

using DRAREREX.LocalizationForm;
using DRAREREX.Misc;

using Properties = QuadeDor.paradox_run.Properties;

namespace QuadeDor
{
	static class Program
	{
		/// <summary>
		/// Интерфейс делегатной фабрики (создает объекты по их типу)
		///	</summary>
		private static TreeBase createDelegate( Msg msg )
		{
			// Maps each child type string to its class. An unknown type throws
			// InvalidOperationException, so the tree never holds an object it cannot handle.
			switch( msg.SourceType ) {
				case "PARADOX_ACST":		return new AcsTemplate( msg );
				case "PARADOX_INPUT":		return new Input( msg );
				case "PARADOX_PGM":			return new PGM( msg );
				case "PARADOX_AREA":		return new Area( msg );
				case "PARADOX_ZONE":		return new Zone( msg );
				case "PARADOX_DEV":			return new Device( msg );
				case "PARADOX_DEV_DOOR":	return new DeviceDoor( msg );
				case "PARADOX_DEV_PGM":		return new DevicePGM( msg );
				default:
					throw new InvalidOperationException( "Incorrect tree structure" );
			}
		}

		[STAThread]
		static void Main( string[] args )
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );
			UILocalizer.Get().LocalizeResource( typeof( Properties.Resources ) );

			try {
				// args[0] becomes the Root id, so startup stops here without it.
				if( args.Length < 1 )
					throw new Exception( Properties.Resources.NoParametersError );

				// Callbacks are registered once for the process, and Root.Release unregisters them
				// on shutdown.
				int status = ParadoxAPI.RegisterAllCallback();
				if( !ParadoxAPI.Succeeded( status ) )
					throw new Exception( ParadoxAPI.GetResultCode( status ) );

				// The event table file is looked up in the directory of the executing assembly.
				Interpreter.Initialize( System.IO.Path.Combine( System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ), "paradox_evt_stat.xml" ) );

				SprParser.Init(
					new Dictionary<int, string>() {
						{ 0, "area_id" },
						{ 1, "surname" },
						{ 2, "patronymic" }
					}, null, null );

				// The access-level and time-zone tables share this one index map.
				var exParms = new Dictionary<int, string>() { { 0, "name" } };
				SprParser.InitAccessLevelExParams( exParms );
				SprParser.InitTimeZoneExParams( exParms );

				SprParser.InitReaderTypes(
					"PARADOX", "PARADOX_ACST", "PARADOX_AREA", "PARADOX_DEV_DOOR" );

				Application.Run( new DebugForm.DebugForm(
					new Root( args[ 0 ], new CreateChildDelegate( Program.createDelegate ), SprParser.Get() ),
					2192, Properties.Resources.notifyIcon, Properties.Resources.LoggerCaption ) );
			} catch( Exception ex ) {
				MessageBox.Show( ex.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK );
			}
		}
	}
}
