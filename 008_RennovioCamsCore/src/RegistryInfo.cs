/*
 * Reads and writes installation settings under one machine-wide registry key, and derives the
 * database server instance name from the server's local XML config. GetBinDirectory caches its
 * result in a static field, and GetInstanceName depends on it to locate the config file. The
 * culture accessors read and write the registry on every call. IsApplictionInstalled checks for a
 * product's uninstall entry in both registry views.
 */
using System;
using System.ServiceProcess;
using System.IO;
using Microsoft.Win32;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// This class reads and writes the installation settings of the system in the windows registry
    /// </summary>
    public class RegistryInfo
    {
        /// <summary>
        /// This gets the path of the bin directory as stored in the windows registry
        /// in the personality file. It will not have a "\" appended to the end.
        /// This method will return null is the bin directory cannot be found.
        /// It will cache the value.
        /// </summary>
        /// <returns></returns>
        public static string GetBinDirectory()
        {
            // Only a null cache triggers a lookup. A found value, or the empty default when the
            // value is absent, is kept for the life of the process, while a failed lookup is
            // retried on the next call.
            if (binDir == null)
            {
                try
                {
                    // Registry.GetValue returns null when the key itself is missing, which makes
                    // TrimEnd throw; the catch turns that into a null result.
                    binDir = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PelteVio\Cams 3", "Bin Directory", "");
                    // Strips trailing separators of either kind, so "C:\Apps\Bin\" becomes
                    // "C:\Apps\Bin" and callers can join a relative path with Path.Combine.
                    binDir = binDir.TrimEnd(new char[] { '\\', '/' });
                }
                catch (Exception)
                {
                    binDir = null;
                }
            }
            return binDir;
        }

        /// <summary>
        /// This gets the currently select culture as stored in the windows registry.
        /// If no culture is stored, "en-AU" is returned.
        /// </summary>
        /// <returns></returns>
        public static string GetSelectedCulture()
        {
            // Reads the registry on every call rather than using the stored copy. The "en-AU"
            // default applies only when the value is absent; a missing key makes GetValue return
            // null.
            selectedCulture = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PelteVio\Cams 3", "Current Culture", "en-AU");
            return selectedCulture;
        }

        /// <summary>
        /// Sets the culture selected in the registry.
        /// </summary>
        /// <param name="culture"></param>
        public static void SetSelectedCulture(string culture)
        {
            // Null or empty input is ignored, leaving the stored culture unchanged. Writing under
            // HKEY_LOCAL_MACHINE needs rights to that key, and any failure throws to the caller.
            if (string.IsNullOrEmpty(culture)) return;

            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PelteVio\Cams 3", "Current Culture", culture);
        }

        /// <summary>
        /// This gets the name of the server instance that the user should connect to to use the database.
        /// This gets pulled out of the local config file that is written by the installer. If the name cannot
        /// be determined then this method will default to ".\CAMS3"
        /// </summary>
        /// <returns></returns>
        public static string GetInstanceName(ref string configConnectionString)
        {
            string name;
            try
            {
                // A null bin directory makes Path.Combine throw, and the catch then returns the
                // default instance name.
                string configPath = Path.Combine(GetBinDirectory(), "Server\\ServerLocalConfig.xml");
                CamsXmlFile configFile = new CamsXmlFile(configPath, "server_configuration");
                // When the config file cannot be initialised, the default name is returned and
                // configConnectionString keeps the caller's value.
                if (!configFile.Initialize())
                {
                    return ".\\CAMS3";
                }

                // The connection string is handed back through the ref parameter before it is
                // parsed, so the caller receives it even if parsing later fails.
                configConnectionString = configFile.GetProperty<string>("config_manager", "config_connection_string", "Data Source=.\\CAMS3;Initial Catalog=Cams3Config;Integrated Security=True");

                string[] elements = configConnectionString.Split(';');
                name = ".\\CAMS3";
                foreach (string element in elements)
                {
                    // "Data Source=" is 12 characters long, so removing them leaves the instance:
                    // "Data Source=.\CAMS3;Initial Catalog=X" gives ".\CAMS3". If several elements
                    // match, the last one wins; if none match, the default stays.
                    if (element.Contains("Data Source="))
                    {
                        name = element.Remove(0, 12);
                    }
                }

                return name;
            }
            catch
            {
                return ".\\CAMS3";
            }
        }

        public static bool IsApplictionInstalled(string productCode)
        {
            object keyValue = null;
            // 64 Bit
            string keyName = $"HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{{{productCode}}}";
            // Looks for the 64-bit uninstall entry named by the product code in braces. The triple
            // braces in the interpolation produce literal braces, so ABC gives
            // ...\Uninstall\{ABC}. A missing key or DisplayName value gives null.
            keyValue = Registry.GetValue(keyName, "DisplayName", null);
            if(keyValue != null)
            {
                return true;
            }

            // 32 Bit
            keyName = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{" + productCode + "}";
            // Falls back to the 32-bit view under Wow6432Node. The product is reported as missing
            // only when neither view has a DisplayName.
            keyValue = Registry.GetValue(keyName, "DisplayName", null);
            if (keyValue != null)
            {
                return true;
            }

            return false;
        }

        #region Private member variables AND METHODS

        /// <summary>
        /// This stores the binary directory
        /// </summary>
        private static string binDir;

        /// <summary>
        /// This stores the currently selected culture
        /// </summary>
        private static string selectedCulture;

        #endregion
    }
}
