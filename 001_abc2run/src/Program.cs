/*
 * Starts the Windows Forms app by localizing resources, requiring at least one argument, setting
 * up logging tagged with that argument and configuring SprParser. It then runs a DebugForm that
 * hosts an Abc2IntellectObject built from the first argument, with createChild as its child
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using abc_2_run.Intellect.Objects;
using abc_2_run.Intellect.Utils;
using DebugForm;
using SharpHandlers;
using JaldeRen;
using DRAREREX.LocalizationForm;
using CSharpRunUtils;


namespace abc_2_run
{
    static class Program
    {
        /// <summary>
        /// Picks the child class by SourceType: "ABC_2_ARC" or "ABC_2_ARC_READER"; any other value
        /// throws.
        /// </summary>
        static TreeBase createChild(DRAREREX.Misc.Msg prms)
        {
            switch (prms.SourceType)
            {
                case "ABC_2_ARC":
                    return new ArcIntellectObject(prms);
                case "ABC_2_ARC_READER":
                    return new ArcReaderIntellectObject(prms);
                default:
                    throw new Exception("Invalid tree structure");
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Localization runs before the argument check, so the error box below already shows
            // localized strings.
            UILocalizer.Get().LocalizeResource(typeof(abc_2_run.Properties.Resources));

            // With no arguments the app shows an error and exits before logging or the form
            // starts.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(
                        abc_2_run.Properties.Resources.NoParametersError,
                        abc_2_run.Properties.Resources.ErrorCaption,
                        MessageBoxButtons.OK
                    );
                return;
            }

            Logging.Init(string.Format("ABC_2 {0} | ", args[0]), typeof(Program));

            SprParser.Init(new Dictionary<int, string>() { { 0, "surname" }, { 1, "patronymic" } }, null, null);
            // The same string appears as a case in createChild.
            SprParser.InitReaderTypes(
                new string[]
                    {
                        "ABC_2_ARC_READER",
                    }
                );

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Application.Run blocks until the form closes.
            Application.Run(
                new DebugForm.DebugForm(
                        new Abc2IntellectObject(args[0], createChild),
                        2353,
                        abc_2_run.Properties.Resources.notifyIcon,
                        abc_2_run.Properties.Resources.LoggerCaption
                    )
            );
        }
    }
}
