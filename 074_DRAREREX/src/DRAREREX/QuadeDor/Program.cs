/*
 * Starts the panel driver process. Main localizes resources, rejects a launch with no arguments,
 * registers the user extended-parameter keys and the area reader type with SprParser, then runs a
 * DebugForm around a Root built from the first argument and createDelegate. createDelegate is the
 * factory that turns tree messages for area, output and zone sources into IntegrationTreeBase
 * nodes. GetLogger configures log4net once from a config file beside the executable, and returns a
 * DumbLogger when that fails.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using DRAREREX.Logger;
using DRAREREX.QuadeDor.run.Properties;
using DebugForm;
using DRAREREX.QuadeDor.Intellect.Objects;
using SharpHandlers;
using DRAREREX.LocalizationForm;
using log4net.Config;
using JaldeRen;
using log4net.Repository;
using DRAREREX.Misc;
using log4net.Repository.Hierarchy;
using System.Diagnostics.CodeAnalysis;

namespace DRAREREX.QuadeDor
{
    #region Program

    static class Program
    {
        #region Logger
        /// <summary>
        /// Cached logger. It stays null after a failed setup, so every later GetLogger call tries
        /// the configuration again.
        /// </summary>
        private static log4net.ILog log = null;

        [ExcludeFromCodeCoverage]
        internal static log4net.ILog GetLogger()
        {
            if (log != null) return log;

            // The config path is the assembly path with both ".exe" and ".run" replaced by
            // ".config".
            string configFile = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config");
            try
            {
                if (File.Exists(configFile))
                {
                    // ConfigureAndWatch also reloads the logging setup whenever the file changes.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(configFile));
                }
                else
                {
                    throw new FileNotFoundException(string.Format("File '{0}' not found", configFile));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Init log4net: " + ex.Message);
                // The fallback logger is returned but not cached.
                return new DumbLogger();
            }

            log = log4net.LogManager.GetLogger(typeof(Program));

            // Written once per successful setup, to mark the start of a run in the log.
            log.Info("======================================================");
            return log;
        }

        #endregion

        #region  [ Protocol station tree ]

        /// <summary>
        /// Factory handed to Root. Area, output and zone source types all map to the same
        /// IntegrationTreeBase node type, and any other source type throws, so the tree data must
        /// contain only these three.
        /// </summary>
        static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "TEXECOM_AREA":
                case "TEXECOM_OUTPUT":
                case "TEXECOM_ZONE":
                    return new Intellect.Objects.IntegrationTreeBase(msg);

                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        #endregion

        [STAThread, ExcludeFromCodeCoverage]
        internal static void Main(string[] args)
        {
            // Localizing first means the error box below already shows translated text.
            UILocalizer.Get().LocalizeResource(typeof(DRAREREX.QuadeDor.run.Properties.Resources));

            // args[0] is passed to Root, so at least one argument is required. Without it the user
            // gets an error box and the process exits before any UI loop starts.
            if (args.Length < 1)
            {
                MessageBox.Show(DRAREREX.QuadeDor.run.Properties.Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // These keys are the ExtendedParams names that User.Parse reads.
            SprParser.Init(new Dictionary<int, string> { { 0, "texecom_name" }, { 1, "texecom_modifiers" }, { 2, "texecom_config" }, { 3, "texecom_locks" } });
            SprParser.InitReaderTypes(new[] { "TEXECOM_AREA" });

            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2369, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }

    #endregion

}
