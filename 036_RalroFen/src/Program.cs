/*
 * Starts the application: prepares Windows Forms and localized resources, requires the first
 * command-line argument as the root object id, sets up diagnostics and SprParser field mappings,
 * then runs a DebugForm hosting a Root node. Root builds its children through childFactory, which
 * turns each message's SourceType into the matching node class. Any startup failure is shown in an
 * error message box and then rethrown, so the process still ends with the original exception.
 */
using RalroFen.Infrastructure;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Reflection;
using W32_ACEInterface;

namespace RalroFen
{
    static class Program
    {
        /// <summary>
        /// Read from the assembly's AssemblyTitleAttribute on each access; used as the diagnostics
        /// name and the form title.
        /// </summary>
        internal static string Name
            => Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyTitleAttribute>().Title;

        /// <summary>
        /// Source types outside the nine listed cases throw InvalidOperationException reporting a
        /// broken object tree, so an unknown node type stops its creation instead of being skipped.
        /// </summary>
        static TreeBase childFactory(DRAREREX.Misc.Msg msg)
        {
            switch (msg.SourceType)
            {
                case "RALROFEN_PERSON_CLASS": return new PersonClass(msg);

                case "RALROFEN_AUTHORIZATION": return new Authorization(msg);
                case "RALROFEN_DMS": return new DMS(msg);
                case "RALROFEN_DMS_MAC": return new MAC(msg);
                case "RALROFEN_DMS_MAC_AMC": return new AMC(msg);
                case "RALROFEN_DMS_MAC_AMC_AMCIO": return new AMCIO(msg);
                case "RALROFEN_DMS_MAC_AMC_GROUP": return new Group(msg);
                case "RALROFEN_DMS_MAC_AMC_GROUP_DOOR": return new Door(msg);
                case "RALROFEN_DMS_MAC_AMC_GROUP_READER": return new Reader(msg);
                default: throw new InvalidOperationException("Нарушена структура дерева объектов");
            }
        }

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                var localizer = DRAREREX.LocalizationForm.UILocalizer.Get();
                localizer.LocalizeResource(typeof(run.Properties.Resources));

                // With no arguments the localized ErrorNoStartupParameter text is thrown and ends
                // up in the message box below; args[0] is used both for diagnostics and as the
                // Root id.
                if (args.GetLength(0) < 1)
                    throw new Exception(run.Properties.Resources.ErrorNoStartupParameter);

                Diagnostics.Initialize(args[0], Name);
                // Loads W32_ACEInterface by its full display name up front; if it cannot be found
                // the exception reaches the catch below.
                Assembly.Load("W32_ACEInterface, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null");

                SprParser.Init(new Dictionary<int, string>
                {
                    { 0, "parent_id" }
                    ,{ 1, "guid" }
                    ,{ 2, "surname" }
                    ,{ 3, "patronymic" }
                    ,{ 4, "department" }
                    ,{ 5, "bis_parms" }
                    ,{ 6, "auto_number" }
                    ,{ 7, "phone" }
                    ,{ 8, "teleph_work" }
                    ,{ 9, "post" }
                    ,{ 10, "visit_purpose" }
                    ,{ 11, "passport" }
                    ,{ 12, "email" }
                    ,{ 13, "tabnum" }
                });
                SprParser.InitAccessLevelExParams(new Dictionary<int, string>
                {
                    { 0, "name" }
                    ,{ 1, "bis_id" }
                    ,{ 2, "bis_type" }
                    ,{ 3, "bis_profile_is_visitor" }
                });
                // Both names match source types handled by childFactory: the authorization node
                // and the group reader.
                SprParser.InitReaderTypes(new[]
                {
                    "RALROFEN_AUTHORIZATION",
                    "RALROFEN_DMS_MAC_AMC_GROUP_READER"
                });

                System.Windows.Forms.Application.Run(new DebugForm.DebugForm((
                        new Root(args[0], childFactory)), 2424, run.Properties.Resources.RalroFenIcon, Name));
            }
            catch (Exception e)
            {
                // Falls back to the plain text Error when the resource manager or the ErrorCaption
                // resource is null.
                var caption = run.Properties.Resources
                              .ResourceManager == null ? "Error" : run.Properties.Resources.ErrorCaption ?? "Error";
                System.Windows.Forms.MessageBox.Show(
                    e.Message,
                    caption,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                throw;
            }
        }
    }
}
