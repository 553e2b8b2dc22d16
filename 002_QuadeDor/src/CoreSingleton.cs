using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using QuadeDor.StorageObjects;
using am_reports_lib;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class CoreSingleton
    {
        private static CoreSingleton _instance;

        internal ReadOnlyCollection<IPersonExtension> PersonExtentions { get; private set; }
        internal ReadOnlyCollection<ICardReaderExtension> CardReaderExtentions { get; private set; }
        internal ReadOnlyCollection<ICardManagerExtension> CardManagerExtentions { get; private set; }
        internal ReadOnlyCollection<IParamExtension> ParamExtentions { get; private set; }
        internal ReadOnlyCollection<ICustomIdentifierExtension> CustomIdentifierExtentions { get; private set; }
        internal IReportController ReportController { get; private set; }

        internal PlacementCfg WindowConfig { get; private set; }
        internal RightsConfiguration Rights { get; private set; }
        internal DuplicationSettings DuplicationSettings { get; private set; }
        internal PINMaskSettings PINMaskSettings { get; private set; }
        internal PINCodeSettings PINCodeSettings { get; private set; }
        internal FieldsColorSettings FiledsColors { get; private set; }
        internal LevelsDataRoot ATLGDR { get; private set; }
        internal TimeZonesDataRoot ATTGDR { get; private set; }

        internal Objects.Root Root { get; private set; }
        internal Person LoggedPerson { get; private set; }
        internal Storage Storage { get { return Root.GetStorage(); } }

        internal String PersonPhotoFileFormat { get; private set; }

        private CoreSingleton()
        {
            Root = null;
            PersonExtentions = new ReadOnlyCollection<IPersonExtension>(extractExtentions<IPersonExtension>("amextlib"));
            CardReaderExtentions = new ReadOnlyCollection<ICardReaderExtension>(extractExtentions<ICardReaderExtension>("amextlib"));
            CardManagerExtentions = new ReadOnlyCollection<ICardManagerExtension>(extractExtentions<ICardManagerExtension>("amextlib"));
            CustomIdentifierExtentions = new ReadOnlyCollection<ICustomIdentifierExtension>(extractExtentions<ICustomIdentifierExtension>("amextlib"));
            List<IParamExtension> paramExs = extractExtentions<IDroppedParamExtension>("amextlib").Cast<IParamExtension>().ToList();
            paramExs.AddRange(extractExtentions<IDialogParamExtension>("amextlib").Cast<IParamExtension>());
            ParamExtentions = new ReadOnlyCollection<IParamExtension>(paramExs);
            ReportController = extractReportController();
        }
        internal static CoreSingleton Get()
        {
            if (_instance == null)
                _instance = new CoreSingleton();

            return _instance;
        }

        private static IReportController extractReportController()
        {
            // try to find the "REPORT-CUSTOM" dll
            String pathFmt = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "custom_report.amreplib");
            if (File.Exists(pathFmt))
            {
                Assembly dll = Assembly.LoadFrom(pathFmt);
                // check all types in dll
                foreach (var type in dll.GetExportedTypes())
                {
                    // is eesential type
                    if (type.GetInterfaces().Contains(typeof(IReportController)))
                        if (!type.IsAbstract)
                            return dll.CreateInstance(type.FullName) as IReportController;
                }
            }
            return null;
        }

        private static List<T> extractExtentions<T>(String fileExt) where T : class
        {
            List<T> extentions = new List<T>();

            String ownLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            String[] files = Directory.EnumerateFiles(ownLocation, String.Format("*.{0}", fileExt)).ToArray();
            foreach (String file in files)
            {
                try
                {
                    Assembly libLink = Assembly.LoadFrom(file);
                    // check all types in dll
                    foreach (var type in libLink.GetExportedTypes())
                    {
                        // is eesential type
                        if (type.GetInterfaces().Contains(typeof(T)))
                            if (!type.IsAbstract)
                                extentions.Add(libLink.CreateInstance(type.FullName) as T);
                    }
                }
                catch (TypeLoadException)
                {
                    // oldstyle am extention skipped
                    Trace.WriteLine(String.Format("am: 'old-style' am extention ({0}). skipped. ", file));
                    continue;
                }
            }
            return extentions;
        }

        internal void Init(Objects.Root root, String personPhotoFileFormat)
        {
            Root = root;
            PersonPhotoFileFormat = personPhotoFileFormat;
        }
        internal void ChangeLoggedPerson(Person person)
        {
            LoggedPerson = person;
        }

        internal void UpdateWindowPlacement()
        {
            if (WindowConfig == null)
                WindowConfig = new PlacementCfg(Root.DrarerexParams);
            else
                WindowConfig.Update(Root.DrarerexParams);
        }
        internal void UpdateLevelsAccessData(String data)
        {
            if (ATLGDR == null)
                ATLGDR = new LevelsDataRoot(data);
            else
                ATLGDR.Update(data);
        }
        internal void UpdateTimeZonesData(String data)
        {
            if (ATTGDR == null)
                ATTGDR = new TimeZonesDataRoot(data);
            else
                ATTGDR.Update(data);
        }
        internal void UpdateRights(Msg message)
        {
            if (Rights == null)
                Rights = new RightsConfiguration(message);
            else
                Rights.Update(message);
        }
        internal void UpdateDuplicationSettings(Msg message)
        {
            if (DuplicationSettings == null)
                DuplicationSettings = new DuplicationSettings(message);
            else
                DuplicationSettings.Update(message);
        }
        internal void UpdatePINCodeSettings(Msg message)
        {
            if (PINMaskSettings == null)
                PINMaskSettings = new PINMaskSettings(message);
            else
                PINMaskSettings.Update(message);

            if (PINCodeSettings == null)
                PINCodeSettings = new PINCodeSettings(message.GetParam("pin_settings"));
            else
                PINCodeSettings.Update(message.GetParam("pin_settings"));
        }
        internal void UpdateFieldsColorSettings(Msg message)
        {
            if (FiledsColors == null)
                FiledsColors = new FieldsColorSettings(message);
            else
                FiledsColors.Update(message);
        }
        internal void Send(List<Msg> messages)
        {
            if (Root != null)
            {
                for (Int32 i = 0; i < messages.Count; ++i)
                {
                    Msg message = messages[i];
                    switch (message.Action)
                    {
                        case "CREATE_OBJECT":
                        case "UPDATE_OBJECT":
                        case "DELETE_OBJECT":
                            message.SetParam("__operator_id", LoggedPerson == null ? String.Empty : LoggedPerson.CoreId);
                            message.SetParamInt("core_global", 0);
                            break;
                    }
                    Root.MessageSender.SendMsg(ref message);
                }
            }                
        }
        internal void Send(Msg message)
        {
            if (Root != null)
                Root.MessageSender.SendMsg(ref message);
        }
    }
}
