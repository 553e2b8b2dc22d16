/*
 * Helpers that select a combo box item by predicate, load saved filter settings, and build the
 * file name that filters are saved under. TryLoadFilters checks the file, reads all of its text
 * and passes the parsing to XMLHelper.TryUnpackSettings. GetFilterFileName builds a mask from the
 * port and id according to the save mode, then encodes it as Base64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DebugForm
{
    //магические константы для формирования маски имени
    // времени формирования ucs файла с фильтрами  
    enum SaveModes {Module = 0, ModuleType = 3, Global = 6, Unique = 9};

    static class Utils
    {
        /// <summary>
        /// Items are scanned in order and the first one of type T that matches is selected. If none
        /// matches, the current selection is left unchanged.
        /// </summary>
        internal static void SetupComboSelectedItem<T>(ComboBox combo, Func<T, bool> compareFunc) where T : class
        {
            for (var iCount = 0; iCount < combo.Items.Count; ++iCount)
            {
                var item = combo.Items[iCount] as T;
                if ((null != item) && compareFunc(item))
                {
                    combo.SelectedItem = item;
                    return;
                }
            }
        }

        internal static bool TryLoadFilters(string fileName, out List<CompareFilter> filters, out List<string> columns,
                                            out PredefColorsConfig colorsConfig, out string error)
        {
            // The outputs are set before any check, so they are non-null empty values on the
            // missing-file and read-error paths.
            filters = new List<CompareFilter>();
            columns = new List<string>();
            colorsConfig = new PredefColorsConfig();
            if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
            {
                // The message comes from a new exception and does not contain the file name.
                error = new FileNotFoundException().ToString();
                return false;
            }
            string settings;
            try
            {
                // считываем весь файл с настройками
                settings = File.ReadAllText(fileName);
            }
            catch (Exception ex)
            {
                error = ex.ToString();
                return false;
            }
            // Both the result and all outputs now come from TryUnpackSettings, which replaces the
            // defaults above.
            return XMLHelper.TryUnpackSettings(settings, out filters, out columns, out colorsConfig, out error);
        }

        internal static string GetFilterFileName(ushort port, string id, SaveModes mode)
        {
            var fileName = string.Empty;
            switch (mode)
            {
                case SaveModes.Module:
                    // D5 pads the port to five digits, which covers the ushort maximum of 65535.
                    // For example, port 42 and id "ab" give "00042_ab".
                    fileName = string.Format("{0:D5}_{1}", port, id);
                    break;
                case SaveModes.ModuleType:
                    // A '*' stands for any id. Global mode uses stars for the port as well.
                    fileName = string.Format("{0:D5}_*", port);
                    break;
                case SaveModes.Global:
                    fileName = "*****_*";
                    break;
                default:
                    // Unique, and any other value, gives an empty name.
                    return string.Empty;
            }
            // The Base64 alphabet includes '/', which cannot appear in a file name, so it is
            // replaced with '&'.
            return Convert.ToBase64String(ASCIIEncoding.Default.GetBytes(fileName)).Replace('/', '&');
        }
    }
}
