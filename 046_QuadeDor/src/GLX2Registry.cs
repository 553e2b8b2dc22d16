namespace QuadeDor
{
    using System;

    using DRAREREX.Misc;

    using Microsoft.Win32;

    /// <summary>
    /// Интерфейс доступа к реестру модуля
    /// </summary>
    internal class GLX2Registry
    {
        /// <summary>
        /// Ключ флага присваивания первому уровню доступа номера шаблона
        /// </summary>
        private static readonly string REG_FLNITN = "FirstLevelNumIsTemplateNum";

        /// <summary>
        /// Объект взаимодействия с реестром
        /// </summary>
        private RegistryKey _subkey;

        /// <summary>
        /// Получить значение флага присваивания первому уровню доступа номера шаблона
        /// </summary>
        internal bool LevelToTemplateFlag
        {
            get
            {
                // The cast expects a DWORD; a value of another kind would make it throw.
                return (int)_subkey.GetValue(REG_FLNITN) != 0;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="guid"> GUID инсталляции </param>
        /// <param name="id"> ID модуля </param>
        internal GLX2Registry(string guid, string id)
        {
            if (string.IsNullOrWhiteSpace(guid) || string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Bad id inside registry worker");
            }

            // One key per installation GUID and module ID, e.g. "...\FENTADOR\<guid> (3)".
            var regPath = DRAREREX.Misc.DRAREREXRegInfo.DRAREREXRegKey + @"\FENTADOR\" + guid + " (" + id + ")";
            _subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath, true) 
                        ?? Microsoft.Win32.Registry.LocalMachine.CreateSubKey(regPath);
            // A missing flag is created as 0, so the getter always finds a value.
            if (_subkey.GetValue(REG_FLNITN) == null)
            {
                _subkey.SetValue(REG_FLNITN, 0, RegistryValueKind.DWord);
            }
        }
    }
}
