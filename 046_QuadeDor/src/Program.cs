/*
 * Starts the module: it localizes the resource strings, stops with an error box if no command-line
 * argument is given, and registers the extended user-parameter names and the access-point type
 * with SprParser. It then runs a DebugForm around a GalaxyPanel built from args[0] and
 * createDelegate. createDelegate is the factory the panel's tree uses to turn each child message
 * into a node class.
 */
namespace QuadeDor
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using DebugForm;
    using GalaxyChilds;
    using DRAREREX.Misc;
    using SharpHandlers;
    using JaldeRen;

    using Application = System.Windows.Forms.Application;

    /// <summary>
    /// Главный класс запуска приложения
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Метод, создающий потомка TreeBase и определяющий его тип
        /// </summary>
        /// <param name="msg"> Сообщение для загрузки объекта </param>
        /// <returns> Созданный объект GalaxyTree </returns>
        private static TreeBase createDelegate(Msg msg)
        {
            // The message's SourceType alone decides which class is built, so each child type the
            // tree may contain needs a case here.
            switch (msg.SourceType)
            {
                case "FENTADOR_GROUP":
                    return new GalaxyChilds.Group(msg);
                case "FENTADOR_KEYPAD":
                    return new Keypad(msg);
                case "FENTADOR_RIO":
                    return new RIO(msg);
                case "FENTADOR_RIO_OUTPUT":
                    return new RIOOutput(msg);
                case "FENTADOR_RIO_ZONE":
                    return new RIOZone(msg);
                case "FENTADOR_DCM":
                    return new DCM(msg);
                case "FENTADOR_DCM_READER":
                    return new DCMReader(msg);
                case "FENTADOR_MAX":
                    return new MAX(msg);
                default:
                    // An unlisted SourceType aborts tree construction with an exception instead of
                    // skipping that child.
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        /// <summary>
        /// Главный метод запуска приложения
        /// </summary>
        /// <param name="args"> Аргументы запуска </param>
        [STAThread]
        private static void Main(string[] args)
        {
            var localizer = DRAREREX.LocalizationForm.UILocalizer.Get();
            localizer.LocalizeResource(typeof(QuadeDor.fentador_run.Properties.Resources));

            // Only args[0] is used later; with no arguments the method returns before SprParser is
            // initialised or any panel is created.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(
                    QuadeDor.fentador_run.Properties.Resources._SYS_NO_PARAMETERS_ERROR, 
                    QuadeDor.fentador_run.Properties.Resources._SYS_ERROR_CAPTION, 
                    MessageBoxButtons.OK);
                return;
            }

            // Keys 0..13 name the extended user parameters; the same names are looked up in
            // user.ExtendedParams by GalaxyUser.TryGetIntellectUser, so a rename here must be
            // matched there.
            SprParser.Init(new Dictionary<int, string>
                    {
                        { 0, "galaxy_pin_change" }, 
                        { 1, "galaxy_temp_code" }, 
                        { 2, "galaxy_timer_schedule" }, 
                        { 3, "galaxy_menu_level" }, 
                        { 4, "galaxy_template" }, 
                        { 5, "galaxy_duress" }, 
                        { 6, "galaxy_menu_choice" }, 
                        { 7, "galaxy_dual" }, 
                        { 8, "galaxy_group_choice" }, 
                        { 9, "galaxy_menu_option" }, 
                        { 10, "galaxy_keypad" }, 
                        { 11, "galaxy_dual_focus" }, 
                        { 12, "galaxy_dual_access" }, 
                        { 13, "comment" }
                    }, null, null);

            // Only FENTADOR_GROUP objects are treated as access points for building group masks.
            SprParser.InitReaderTypes(new[] { "FENTADOR_GROUP" });

            // Both WinForms settings must be applied before the first window is created, which is
            // why they come before Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Application.Run blocks until the form closes, so the panel lives for the whole run
            // of the program.
            Application.Run(new DebugForm(new GalaxyPanel(args[0], createDelegate), 2300, QuadeDor.fentador_run.Properties.Resources.notifyIcon, QuadeDor.fentador_run.Properties.Resources._SYS_LOGGER_CAPTION));
        }
    }
}
