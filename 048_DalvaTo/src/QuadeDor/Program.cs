/*
 * Starts the process as a WinForms host. Main localizes resources, checks that a root id was
 * passed, registers a DLL search directory, configures SprParser with person fields and reader
 * types, and runs a DebugForm around a Root object. createDelegate is handed to Root as its child
 * factory, so each further object in the tree is built from the SourceType of the message that
 * describes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using DRAREREX;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using DebugForm;
using DalvaTo;
using JaldeRen;
using QuadeDor.veldedor_run;
using zk.run;

namespace QuadeDor
{
    static class Program
    {
        /// <summary>
        /// Child factory for the object tree: the message's SourceType picks the class, and the
        /// same message is passed to its constructor. Several device models map their doors,
        /// inputs, outputs, cases and card groups onto the same KBase classes; mainly the top-level
        /// devices get model-specific classes.
        /// </summary>
        static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "VELDEDOR_CARD_GEN": return new CardGen(msg);
                // 26X
                case "VELDEDOR_26X": return new X26(msg);
                case "VELDEDOR_26X_INPUT": return new KBaseInput(msg);
                case "VELDEDOR_26X_OUTPUT": return new KBaseOutput(msg);
                case "VELDEDOR_26X_CASE": return new KBaseCase(msg);
                case "VELDEDOR_26X_DOOR": return new KBaseDoor(msg);
                case "VELDEDOR_26X_DOOR_MCFG": return new KBaseDoorMCFG(msg);
                // The 26X reader is the only reader with its own class; the 28X reader uses
                // KBaseReader and the other models use KBaseBioReader.
                case "VELDEDOR_26X_READER": return new X26Reader(msg);
                case "VELDEDOR_26X_ILOCK_GRP": return new KBaseILockGrp(msg);
                case "VELDEDOR_26X_CARD_GRP": return new KBaseCardGrp(msg);

                // 28X
                case "VELDEDOR_28X": return new X28(msg);
                case "VELDEDOR_28X_CASE": return new KBaseCase(msg);
                case "VELDEDOR_28X_OUTPUT": return new KBaseOutput(msg);
                case "VELDEDOR_28X_DOOR": return new KBaseDoor(msg);
                case "VELDEDOR_28X_READER": return new KBaseReader(msg);

                // KVX
                case "VELDEDOR_KVX": return new VillaDoor(msg);

                // K1T605XF
                case "VELDEDOR_K1T605XF": return new K1T605XF(msg);
                case "VELDEDOR_K1T605XF_DOOR": return new KBaseBioDoor(msg);
                case "VELDEDOR_K1T605XF_DOOR_MCFG": return new KBaseDoorMCFG(msg);
                case "VELDEDOR_K1T605XF_INPUT": return new KBaseInput(msg);
                case "VELDEDOR_K1T605XF_OUTPUT": return new KBaseOutput(msg);
                case "VELDEDOR_K1T605XF_READER": return new KBaseBioReader(msg);
                case "VELDEDOR_K1T605XF_CARD_GRP": return new KBaseCardGrp(msg);

                // K1A801XF
                case "VELDEDOR_K1A801XF": return new K1A801XF(msg);
                case "VELDEDOR_K1A801XF_DOOR": return new KBaseBioDoor(msg);
                case "VELDEDOR_K1A801XF_READER": return new KBaseBioReader(msg);

                // K5603X
                case "VELDEDOR_K5603X": return new K5603X(msg);
                case "VELDEDOR_K5603X_DOOR": return new KBaseBioDoor(msg);
                case "VELDEDOR_K5603X_READER": return new KBaseBioReader(msg);

                // K1T606X
                case "VELDEDOR_K1T606X": return new K1T606X(msg);
                case "VELDEDOR_K1T606X_DOOR": return new KBaseBioDoor(msg);
                case "VELDEDOR_K1T606X_DOOR_MCFG": return new KBaseDoorMCFG(msg);
                case "VELDEDOR_K1T606X_OUTPUT": return new KBaseOutput(msg);
                case "VELDEDOR_K1T606X_READER": return new KBaseBioReader(msg);
                case "VELDEDOR_K1T606X_CARD_GRP": return new KBaseCardGrp(msg);

                // K1T671X
                case "VELDEDOR_K1T671X": return new K1T671X(msg);
                case "VELDEDOR_K1T671X_CASE": return new KBaseCase(msg);
                case "VELDEDOR_K1T671X_DOOR": return new KBaseBioDoor(msg);
                case "VELDEDOR_K1T671X_DOOR_MCFG": return new KBaseDoorMCFG(msg);
                case "VELDEDOR_K1T671X_OUTPUT": return new KBaseOutput(msg);
                case "VELDEDOR_K1T671X_READER": return new KBaseBioReader(msg);
                case "VELDEDOR_K1T671X_CARD_GRP": return new KBaseCardGrp(msg);

                // Terminal
                case "VELDEDOR_TERMINAL": return new KTerminal(msg);
                case "VELDEDOR_TERMINAL_CASE": return new KBaseCase(msg);
                case "VELDEDOR_TERMINAL_DOOR": return new KBaseBioDoor(msg);
                case "VELDEDOR_TERMINAL_DOOR_MCFG": return new KBaseDoorMCFG(msg);
                case "VELDEDOR_TERMINAL_INPUT": return new KBaseInput(msg);
                case "VELDEDOR_TERMINAL_OUTPUT": return new KBaseOutput(msg);
                case "VELDEDOR_TERMINAL_READER": return new KBaseBioReader(msg);
                case "VELDEDOR_TERMINAL_CARD_GRP": return new KBaseCardGrp(msg);

                // Any type string not listed ends construction of that object with an exception,
                // so each new object type must be added to this switch.
                default: throw new InvalidOperationException("Bad tree structure");
            }
        }

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Runs first, before any resource string below is read, including the texts of the
            // error dialog.
            UILocalizer.Get().LocalizeResource(typeof(veldedor_run.Properties.Resources));

            // The first argument is the id of the root object; without it a dialog is shown and
            // the process exits before any UI starts.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(veldedor_run.Properties.Resources.NoParametersError, veldedor_run.Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            // A failure to add the "VeldedorACS" DLL directory is only traced; startup continues
            // either way.
            if (!DLLHelper.AddDllRelativeDirectory("VeldedorACS"))
                Trace.WriteLine("hik: Unable to set DLL directory!");
            else
                Trace.WriteLine("hik: Success set DLL directory!");

            // The dictionary maps positions 0 to 3 to guid, hik_user_msg, surname and patronymic.
            // The list names more fields, including hik_face, hik_ext and hik_fingers, which Root
            // writes into a user's ExtendedParams when a PERSON_BIO message arrives.
            SprParser.Init(
                new Dictionary<int, string>
                {
                    {0, "guid"},
                    {1, "hik_user_msg"},
                    {2, "surname"},
                    {3, "patronymic"}
                },
                null,
                new List<string> { "guid", "hik_ext", "hik_user_msg", "hik_face", "hik_fingers", "surname", "patronymic" });

            // The door type of each model is listed, plus VELDEDOR_KVX, which has no door sub-type
            // of its own.
            SprParser.InitReaderTypes(new[]
            {
                "VELDEDOR_26X_DOOR", "VELDEDOR_28X_DOOR", "VELDEDOR_K1T605XF_DOOR", "VELDEDOR_KVX",
                "VELDEDOR_K5603X_DOOR", "VELDEDOR_K1T606X_DOOR", "VELDEDOR_K1T671X_DOOR", "VELDEDOR_TERMINAL_DOOR", "VELDEDOR_K1A801XF_DOOR"
            });

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The Root built from args[0] and createDelegate is passed to the DebugForm;
            // Application.Run blocks until that form closes.
            Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2330, veldedor_run.Properties.Resources.notifyIcon, veldedor_run.Properties.Resources.LoggerCaption));
        }
    }
}
