/*
 * Declares the exception raised for functions the controller or software does not support, and the
 * AbcOptions13 override that turns a RAM map code into a bank size. The exception message comes
 * from the Resources.UnsupportedFunction format, filled in with the function name.
 */
using System;
using System.Collections.Generic;
using abc_2_run.abc_2_run.Properties;

namespace abc_2_run.Communication.Versions
{
    /// <summary>
    /// Общий объект исключений для неподдерживаемых функций контроллером или ПО
    /// </summary>
    internal class AbcUnsupportedException : Exception
    {
        public AbcUnsupportedException(String functionName)
            : base(String.Format(Resources.UnsupportedFunction, functionName))
        {
        }
    }

    /// <summary>
    /// Коллекция номиналов банка
    /// </summary>
    internal class AbcOptions13 : AbcOptionsUnknown
    {
        /// <summary>
        /// Codes 0 to 7 map to 18 times 1, 2, 4, 6, 8, 10, 12 and 14, giving 18, 36, 72, 108, 144,
        /// 180, 216 and 252.
        /// </summary>
        private readonly static Dictionary<byte, int> _bankSize = new Dictionary<byte, int>
        {
            {(byte)0, (1 * 1 * 2 * 9) },
            {(byte)1, (2 * 1 * 2 * 9) },
            {(byte)2, (4 * 1 * 2 * 9) },
            {(byte)3, (6 * 1 * 2 * 9) },
            {(byte)4, (8 * 1 * 2 * 9) },
            {(byte)5, (10 * 1 * 2 * 9) },
            {(byte)6, (12 * 1 * 2 * 9) },
            {(byte)7, (14 * 1 * 2 * 9) }
        };

        public override int GetNumberOfBanksCards(byte ramMap)
        {
            int nominalBank = 0;

            // Code 3 yields 108, and any code outside the table, such as 8, yields 0 instead of
            // throwing.
            if (!_bankSize.TryGetValue(ramMap, out nominalBank))
            {
                return 0;
            }
            else
            {
                return nominalBank;
            }
        }
    }
}
