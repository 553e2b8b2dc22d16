/*
 * Entry point. It requires a startup id as the first argument, builds the Root node tree from that
 * id, opens its view form, then runs the message loop on the debug form.
 */
using System;
using System.Windows.Forms;
using DebugForm;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using QuadeDor.event_manager_run.Properties;

namespace QuadeDor
{
    static class Program
    {
        /// <summary>
        /// Child factory handed to Root. It picks the node class from the message's SourceType. Any
        /// other type throws, so a new node kind must be added here.
        /// </summary>
        private static JaldeRen.TreeBase createDelegate( Msg msg )
        {
            switch( msg.SourceType )
            {
                case "EVENT_MANAGER_RULE":
                    return new Rule( msg );
                case "EVENT_MANAGER_TEMPLATE":
                    return new Template( msg );
                case "EVENT_MANAGER_REACT":
                    return new React( msg );
                default:
                    throw new InvalidOperationException( "Bad tree structure" );
            }
        }
        /// <summary>
        /// ru: Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main( string[] args )
        {
            UILocalizer.Get().LocalizeResource( typeof( event_manager_run.Properties.Resources ) );
            // Without arguments the app shows a localized error and exits before any UI or tree is
            // built.
            if( args.GetLength( 0 ) < 1 )
            {
                MessageBox.Show( Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK );
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );

            var root = new Root( args[ 0 ], createDelegate );
            DebugForm.DebugForm debugForm = new DebugForm.DebugForm( root, 2287, Resources.notifyIcon, Resources.LoggerCaption );
            // The view form is shown on the main thread before Application.Run, so the same
            // message loop serves it and the debug form.
            root.CreateViewForm( args[ 0 ] );
            Application.Run( debugForm );
        }
    }
}
