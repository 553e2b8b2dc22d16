/*
 * Starts the driver process: it localizes resources, requires the root object id as the first
 * argument, sets up SprParser, and builds a GateRoot whose children come from createDelegate. A
 * DebugForm wrapping the root runs as the main window. A performance form is created up front and
 * stays hidden until the root asks for it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DebugForm;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;

namespace QuadeDor
{
    internal static class Program
    {
        internal static PerformanceForm PerformanceFormInst
        {
            get;
            private set;
        }

        /// <summary>
        /// Only WELVENIA_SINGLE children are allowed under the root; any other type means the tree
        /// from the core is malformed.
        /// </summary>
        private static TreeBase createDelegate(Msg msg)
        {
            // Пришла команда CREATE_OBJECT, необходимо создать
            // объект, зная его тип ObjSourceType. 
            string type = msg.SourceType;

            switch (type)
            {
                case "WELVENIA_SINGLE":
                    // The controller is built from the CREATE_OBJECT message itself.
                    return new Controller(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        ///<summary>
        ///Главная точка входа для приложения.
        ///</summary>
        [STAThread]
        private static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(welvenia_run.Properties.Resources));

            // With no arguments, an error box is shown and the process ends before any form or
            // root is created.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(welvenia_run.Properties.Resources.NoParametersError, welvenia_run.Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SprParser.Init(new Dictionary<int, string>{{0, "welvenia_acs_type"},
                                                       {1, "welvenia_guest_card"}}, null, null);
            SprParser.InitReaderTypes(new[] {"WELVENIA_SINGLE"});

            DebugForm.DebugForm loger = new DebugForm.DebugForm(new GateRoot(args[0], createDelegate), 2227, welvenia_run.Properties.Resources.notifyIcon, welvenia_run.Properties.Resources.LoggerCaption);

            PerformanceFormInst = new PerformanceForm(args[0]);
            // Showing and then hiding the form creates its window handle on this thread, which
            // later Invoke calls from other threads rely on.
            PerformanceFormInst.Show(); //Показывает форму
            PerformanceFormInst.Hide(); //Скрывает её

            // Blocks until the logger form closes.
            Application.Run(loger);
        }
    }
}
