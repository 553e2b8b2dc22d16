/*
 * Turns the text codes stored in a user's extended parameters into the byte values that GalaxyUser
 * writes into its serialized record. Each of the three static lookup tables serves one public
 * method. GalaxyUser.TryGetIntellectUser calls these methods with the result of its getString
 * helper, so an absent parameter arrives as an empty string. The keypad and menu-option lookups
 * fall back to 255, the same value as GalaxyUser.NONE, for a blank or unknown code. The menu-level
 * lookup falls back to 0.
 */
namespace QuadeDor
{
    using System.Collections.Generic;
    using System.IO.Ports;

    using DRAREREX.Misc;

    /// <summary>
    /// Статический класс, предоставляющий константы и методы, применяемые в SprParser
    /// </summary>
    internal static class SprUtils
    {
        /// <summary>
        /// Ассоциативный массив для посимвольного преобразования строки в байт для настройки пользователя
        /// </summary>
        private static Dictionary<string, byte> _menuLevel = new Dictionary<string, byte>
                                                  {
                                                      { "1.0", 0 },
                                                      { "2.1", 1 },
                                                      { "2.3", 2 },
                                                      { "2.4", 3 },
                                                      { "2.5", 4 },
                                                      { "3.6", 5 }
                                                  };
        
        /// <summary>
        /// Ассоциативный массив для посимвольного преобразования строки в байт для настройки пользователя
        /// </summary>
        private static Dictionary<string, byte> _menuOption = new Dictionary<string, byte>
                                                  {
                                                      { "NONE", 255 },
                                                      { "11", 17 },
                                                      { "12", 18 },
                                                      { "13", 19 },
                                                      { "14", 20 },
                                                      { "15", 21 },
                                                      { "16", 22 },
                                                      { "17", 23 },
                                                      { "18", 24 },
                                                      { "19", 25 },
                                                      { "21", 26 },
                                                      { "22", 27 },
                                                      { "23", 28 },
                                                      { "24", 29 },
                                                      { "25", 30 },
                                                      { "31", 31 },
                                                      { "32", 32 },
                                                      { "41", 33 },
                                                      { "42", 34 },
                                                      { "43", 35 },
                                                      { "44", 36 },
                                                      { "45", 37 },
                                                      { "46", 38 },
                                                      { "47", 39 },
                                                      { "48", 40 },
                                                      { "49", 41 },
                                                      { "51", 42 },
                                                      { "52", 43 },
                                                      { "53", 44 },
                                                      { "54", 45 },
                                                      { "55", 46 },
                                                      { "56", 47 },
                                                      { "57", 48 },
                                                      { "58", 49 },
                                                      { "59", 50 },
                                                      { "61", 51 },
                                                      { "62", 52 },
                                                      { "63", 53 },
                                                      { "64", 54 },
                                                      { "65", 55 },
                                                      { "66", 56 },
                                                      { "67", 57 },
                                                      { "68", 58 },
                                                      { "69", 59 },
                                                      { "71", 60 }
                                                  };

        /// <summary>
        /// Ассоциативный массив для посимвольного преобразования строки в байт для настройки пользователя
        /// </summary>
        private static Dictionary<string, byte> _keypads = new Dictionary<string, byte>
                                                  {
                                                      { "NONE", 255 },
                                                      { "10", 0 },
                                                      { "11", 1 },
                                                      { "12", 2 },
                                                      { "15", 3 },
                                                      { "16", 4 },
                                                      { "17", 5 },
                                                      { "18", 6 },
                                                      { "19", 7 },
                                                      { "20", 8 },
                                                      { "21", 9 },
                                                      { "22", 10 },
                                                      { "23", 11 },
                                                      { "24", 12 },
                                                      { "25", 13 },
                                                      { "26", 14 },
                                                      { "29", 15 },
                                                      { "30", 16 },
                                                      { "31", 17 },
                                                      { "32", 18 },
                                                      { "33", 19 },
                                                      { "34", 20 },
                                                      { "35", 21 },
                                                      { "36", 22 },
                                                      { "39", 23 },
                                                      { "40", 24 },
                                                      { "41", 25 },
                                                      { "42", 26 },
                                                      { "43", 27 },
                                                      { "44", 28 },
                                                      { "45", 29 },
                                                      { "46", 30 },
                                                      { "49", 31 },
                                                      { "50", 32 },
                                                      { "51", 33 },
                                                  };

        /// <summary>
        /// Вернуть идентификаторы уровня 
        /// </summary>
        /// <param name="value"> Строковое обозначение уровня </param>
        /// <returns> Byte, отображающий уровень Galaxy </returns>
        public static byte GetMenuLevel(string value)
        {
            // TryGetValue writes the table value into ret on a hit; on a miss the method returns 0
            // before the increment is applied.
            byte ret = 0;
            // Matching is exact on the string with the default dictionary comparer, so "2.3" is
            // found but " 2.3" or "2,3" is not.
            if (!_menuLevel.TryGetValue(value, out ret))
            {
                // 0 therefore means no recognised level, since every table hit yields at least 1.
                return 0;
            }

            // Table values 0..5 become 1..6, so "1.0" gives 1 and "3.6" gives 6.
            // GalaxyUser.ToArray keeps only the low seven bits of this byte and puts the duress
            // flag in bit 0x80, so this range fits without clashing.
            return (byte)(ret + 1);
        }

        /// <summary>
        /// Вернуть идентификатор меню-опции
        /// </summary>
        /// <param name="value"> Строковое обозначение меню-опции </param>
        /// <returns> Byte, отображающий меню-опцию Galaxy </returns>
        public static byte GetMenuOption(string value)
        {
            byte ret = 0;
            // Blank or null input is rejected before the lookup, so TryGetValue is only reached
            // with a real string; any other unknown code simply misses the table.
            if (string.IsNullOrWhiteSpace(value) || !_menuOption.TryGetValue(value, out ret))
            {
                // 255 equals GalaxyUser.NONE, which is also the MenuOption default set in the
                // GalaxyUser constructor. The explicit "NONE" entry maps to the same byte, so a
                // missing option, an unknown option and "NONE" are all written identically.
                return 255;
            }

            // Recognised codes map to consecutive bytes 17..60 in table order, even though the
            // keys skip numbers; for example "11" gives 17 and "41" gives 33.
            return ret;
        }

        /// <summary>
        /// Вернуть идентификатор схемы клавиатуры
        /// </summary>
        /// <param name="value"> Строковое обозначение меню-опции </param>
        /// <returns> Byte, отображающий схему клавиатуры Galaxy </returns>
        public static byte GetKeypad(string value)
        {
            byte ret = 0;
            // Same guard as in GetMenuOption: whitespace or null returns early, and otherwise the
            // code must match a key exactly.
            if (string.IsNullOrWhiteSpace(value) || !_keypads.TryGetValue(value, out ret))
            {
                // 255 matches GalaxyUser.NONE and the Keypad default from the GalaxyUser
                // constructor, so an unset keypad binding and "NONE" produce the same byte in the
                // serialized user.
                return 255;
            }

            // The keys have gaps, but the values run from 0 to 33 in table order; for example "10"
            // gives 0, "15" gives 3 and "51" gives 33.
            return ret;
        }
    }
}
