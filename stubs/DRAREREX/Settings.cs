// Stand-in for the core SDK's settings classes (the originals can't be had): the core's
// registry key, its install folder and its localization settings, with defaults on this machine.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;

namespace DRAREREX.Misc
{
    public static class DRAREREXRegInfo
    {
        /// <summary>Sub-key of HKEY_LOCAL_MACHINE that holds the core's settings.</summary>
        public static string DRAREREXRegKey = @"SOFTWARE\DRAREREX";

        static string keyPath(string subKey)
        {
            return string.IsNullOrEmpty(subKey) ? DRAREREXRegKey : DRAREREXRegKey + @"\" + subKey.Trim('\\');
        }

        /// <summary>A value of the core's key; "Core IP Address" is 127.0.0.1 unless set.</summary>
        public static string GetValue(string name, string defaultValue)
        {
            return GetValue(null, name, defaultValue);
        }

        public static string GetValue(string subKey, string name, string defaultValue)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(keyPath(subKey)))
                {
                    var value = key == null ? null : key.GetValue(name);
                    return value == null ? defaultValue : value.ToString();
                }
            }
            catch (Exception) { return defaultValue; }
        }

        public static void SetValue(string subKey, string name, string value)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(keyPath(subKey)))
                key.SetValue(name, value ?? "");
        }

        public static void SetValue(string subKey, string name, string value, bool flush)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(keyPath(subKey)))
            {
                key.SetValue(name, value ?? "");
                if (flush) key.Flush();
            }
        }
    }
}

namespace DRAREREX.AppSetting
{
    using DRAREREX.Misc;

    public static class IntellectRoot
    {
        /// <summary>The core's install folder: registry "InstallPath", else the program's folder.</summary>
        public static string Root
        {
            get { return DRAREREXRegInfo.GetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/')); }
        }
    }

    public class IntellectSetting
    {
        static IntellectSetting _instance;

        public static IntellectSetting Get()
        {
            return _instance ?? (_instance = new IntellectSetting());
        }

        /// <summary>Culture name: registry "Culture", else this machine's UI culture.</summary>
        public string Culture
        {
            get { return DRAREREXRegInfo.GetValue("Culture", CultureInfo.CurrentUICulture.Name); }
        }

        public CultureInfo IntellectCultureInfo
        {
            get
            {
                try { return CultureInfo.GetCultureInfo(Culture); }
                catch (CultureNotFoundException) { return CultureInfo.InvariantCulture; }
            }
        }

        /// <summary>Folder of the core's localization files: registry "LocalizationPath", else Root\Languages.</summary>
        public string LocalizationPath
        {
            get { return DRAREREXRegInfo.GetValue("LocalizationPath", Path.Combine(IntellectRoot.Root, "Languages")); }
        }

        public string CurrentLocalizationPath
        {
            get { return Path.Combine(LocalizationPath, Culture); }
        }
    }
}

namespace DRAREREX.LocalizationForm
{
    using DRAREREX.AppSetting;

    public class UILocalizer
    {
        static UILocalizer _instance;

        public static UILocalizer Get()
        {
            return _instance ?? (_instance = new UILocalizer());
        }

        /// <summary>Sets the static Culture of a generated resources class to the core's culture.</summary>
        public void LocalizeResource(Type resourcesClass)
        {
            var culture = resourcesClass.GetProperty("Culture", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (culture != null && culture.CanWrite)
                culture.SetValue(null, IntellectSetting.Get().IntellectCultureInfo, null);
        }

        /// <summary>The ResourceManager of a generated resources class, localized first.</summary>
        public ResourceManager GetResourceManager(Type resourcesClass)
        {
            LocalizeResource(resourcesClass);
            var manager = resourcesClass.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return manager == null ? null : (ResourceManager)manager.GetValue(null, null);
        }
    }
}
