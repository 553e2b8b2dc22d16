/*
 * Entry point: loads localized resources, reads an event routing list from Symmetry_routing.json
 * beside the executable, and runs a debug window that hosts a SymmetryServer for the id given as
 * the first argument. The server and every child built by createDelegate share the same filtered
 * event list.
 */
using DebugForm;
using Newtonsoft.Json;
using QuadeDor.G4T;
using QuadeDor.Symmetry_run.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;

namespace QuadeDor
{
    internal static class Program
    {
        /// <summary>
        /// Routing entries loaded in Main. This must be set before the server or any child is
        /// created, since both receive this same list.
        /// </summary>
        private static List<Event> _eventsAll;

        internal static ResourceManager ResourceMng { get; private set; }

        /// <summary>
        /// Child factory handed to the server. It maps a message's source type to one of five
        /// device classes, each given the shared event list; an unknown type throws.
        /// </summary>
        private static JaldeRen.TreeBase createDelegate(DRAREREX.Misc.Msg msg)
        {
            switch (msg.SourceType)
            {
                case "SYMMETRY_MONITOR":
                    return new SymmetryMonitor(msg, _eventsAll, "ARM");
                case "SYMMETRY_OUTPUT":
                    return new SymmetryOutput(msg, _eventsAll, "ARM");
                case "SYMMETRY_PANEL":
                    return new SymmetryPanel(msg, _eventsAll, "ARM");
                case "SYMMETRY_READER":
                    return new SymmetryReader(msg, _eventsAll, "ARM");
                case "SYMMETRY_DOOR":
                    return new SymmetryDoor(msg, _eventsAll, "ARM");
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(Symmetry_run.Properties.Resources));
            ResourceMng = new ResourceManager(typeof(Symmetry_run.Properties.Resources));
            // The first argument is the server id. Without it only an error box is shown and the
            // application exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Symmetry_run.Properties.Resources.NoParametersError, Symmetry_run.Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
            }
            else
            {
                // Entries whose ResetMnemonic is 0 are dropped. A missing or unreadable file
                // yields an empty list, so the server still starts.
                _eventsAll = ReadConf<Event>("Symmetry_routing.json").Where<Event>(x => x.ResetMnemonic != 0).ToList<Event>();
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The server builds its children through createDelegate, and Application.Run
                // blocks until the window closes.
                Application.Run(new DebugForm.DebugForm(new SymmetryServer(args[0], new JaldeRen.CreateChildDelegate(createDelegate), _eventsAll), 2404, Symmetry_run.Properties.Resources.notifyIcon_Icon, Symmetry_run.Properties.Resources.LoggerCaption));
            }
        }

        /// <summary>
        /// Deserializes a JSON array from the executable's folder. Any failure is traced and, like
        /// a JSON null, gives an empty list rather than throwing.
        /// </summary>
        private static List<T> ReadConf<T>(string fileName)
        {
            try
            {
                string exeFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(Path.Combine(exeFolder, fileName))) ?? new List<T>();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("symmetry: ReadConf: {0}", ex.Message));
                return new List<T>();
            }
        }
    }
}
