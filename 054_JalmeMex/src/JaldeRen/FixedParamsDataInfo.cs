/*
 * Extends the extended-parameter count with a count of fixed columns, both read from one message.
 * The fixed-column key must exist or an ArgumentException is thrown.
 */
using DRAREREX.Misc;
using System;

namespace JaldeRen
{
    /// <summary>
    /// Информация о фиксированных колонках
    /// </summary>
    sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        /// <summary>
        /// Количество фиксированных колонок
        /// </summary>
        internal readonly int FixedParamsCount;

        private FixedParamsDataInfo(int fixedParamsCount, int exParamsCount) : base(exParamsCount)
        {
            this.FixedParamsCount = fixedParamsCount;
        }

        /// <summary>
        /// Hides the base factory, so the type it returns depends on the type the call names. For
        /// baseParamName "cols" it reads "cols_params_count" and "cols_ex_params_count".
        /// </summary>
        internal new static FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string fixedParamsCountName = baseParamName + "_params_count";
            if (!message.IsExists(fixedParamsCountName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            // Only the fixed-count key is checked above; the extended count is read directly.
            return new FixedParamsDataInfo(message.GetParamAsInt32(fixedParamsCountName), message.GetParamAsInt32(baseParamName + "_ex_params_count"));
        }
    }
}
