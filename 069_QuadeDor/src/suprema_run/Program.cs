/*
 * Entry point of the Suprema runner. It checks the command line, sets up logging, initialises the
 * Suprema SDK and configures SprParser's field names. It then runs a DebugForm around a
 * SupremaRoot, which builds its tree through createDelegate. Any failure before the form is shown
 * is reported in a message box and ends the program.
 */
using DRAREREX.Misc;
using QuadeDor.suprema_run.Properties;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadeDor.suprema_run
{
    static class Program
    {
        /// <summary>
        /// Maps a message's SourceType to a tree node class: door and relay types all become
        /// SupremaOutput, input types become SupremaInput, and reader types become SupremaReader.
        /// An unknown type throws InvalidOperationException, so the tree may contain only these
        /// types.
        /// </summary>
        private static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "SUPREMA_HOST":
                    return new Devices.SupremaHost(msg);

                case "SUPREMA_SLAVE":
                    return new Devices.SupremaSlave(msg);

                case "SUPREMA_SECURE_IO":
                    return new Devices.SupremaSecureIO(msg);

                case "SUPREMA_HOST_DOOR":
                    return new Devices.SupremaOutput(msg);

                case "SUPREMA_SLAVE_DOOR":
                    return new Devices.SupremaOutput(msg);

                case "SUPREMA_SECURE_IO_RELAY":
                    return new Devices.SupremaOutput(msg);

                case "SUPREMA_HOST_INPUT":
                    return new Devices.SupremaInput(msg);

                case "SUPREMA_SLAVE_INPUT":
                    return new Devices.SupremaInput(msg);

                case "SUPREMA_SECURE_IO_INPUT":
                    return new Devices.SupremaInput(msg);

                case "SUPREMA_HOST_READER":
                    return new Devices.SupremaReader(msg);

                case "SUPREMA_SLAVE_READER":
                    return new Devices.SupremaReader(msg);

                default:
                    throw new InvalidOperationException("Bad tree structure");

            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            // Resources are localized first so that the error captions and texts used below are
            // already translated.
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Resources));
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            // args[0] tags every log line and is also handed to SupremaRoot.
            CSharpRunUtils.Logging.Init(String.Format("SUPREMA {0} | ", args[0]), typeof(Program));

            BSError bsError = BSError.Success;
            try
            {
                bsError = CommunicationManager.InitSDK();
            }
            catch(DllNotFoundException)
            {
                MessageBox.Show("Not found one or more files: \"BS_SDK.dll\", \"libeay32.dll\", \"ssleay32.dll\".",
                    "Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unknown error\n" + ex.ToString(), "Error!", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            
            // InitSDK can also fail without throwing by returning an error code; that code is
            // logged and shown.
            if (bsError != BSError.Success)
            {
                CSharpRunUtils.Logging.Error("Error init SDK: {0}", bsError);
                MessageBox.Show(String.Format(Resources.ErrorInitSDK, bsError), 
                    Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            SprParser.Init(new Dictionary<int, string>
            {
                { 0, "surname" },
                { 1, "patronymic" },
                { 2, "suprema_template" },
                { 3, "suprema_security_level" },
                { 4, "suprema_bypass_card" },                
            }, null, new List<string>
            {
                "surname",
                "patronymic",
                "suprema_template",
                "suprema_fingerprints",
                "suprema_security_level",
                "suprema_bypass_card"
            });
            SprParser.InitReaderTypes(new string[] { "SUPREMA_HOST", "SUPREMA_SLAVE" });
            
            // Every error path above returns before any window is created, which
            // SetCompatibleTextRenderingDefault requires.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new Devices.SupremaRoot(args[0], createDelegate),
                2276, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
