/*
 * Reads parameter counts out of a Msg, building each key from a base name plus a fixed suffix, and
 * keeps the control-character delimiters as shared constants. ExtendedParamsDataInfo carries only
 * the extended-parameter count. FixedParamsDataInfo adds a standard-parameter count on top of it.
 * Each factory throws ArgumentException when the key it checks is absent, so callers get a built
 * object or an exception.
 */
using System;
using DRAREREX.Misc;

namespace JaldeRen
{
    // для фиксированных объектов, скажем Schedule, информация состоит из количества стандартных параметров и количества расширенных параметров
    internal sealed class FixedParamsDataInfo:ExtendedParamsDataInfo
    {
        //top-level fields
        internal readonly Int32 FixedParamsCount;

        /// <summary>
        /// Private, so instances come only from GetInfoFromMessage; the extended count is stored by
        /// the base constructor.
        /// </summary>
        private FixedParamsDataInfo(Int32 fixedParamsCount, Int32 exParamsCount):base(exParamsCount)
        {
            this.FixedParamsCount = fixedParamsCount;
        }
        internal static FixedParamsDataInfo GetInfoFromMessage(Msg message, String baseParamName)
        {
            // With baseParamName "schedule" the keys read are "schedule_params_count" and then
            // "schedule_ex_params_count"; only the first is checked for presence.
            String paramName = String.Format("{0}_params_count", baseParamName);
            if (!message.IsExists(paramName))
                throw new ArgumentException("MDL parser version too old!");
            return new FixedParamsDataInfo(message.GetParamAsInt32(paramName), message.GetParamAsInt32(String.Format("{0}_ex_params_count", baseParamName)));
        }
    }


    // общий класс информации - количество дополнительных параметров
    internal class ExtendedParamsDataInfo
    {
        //top-level fields
        internal readonly Int32 ExParamsCount;

        /// <summary>
        /// Protected so the fixed-parameter subclass can chain to it; outside code goes through the
        /// static factory.
        /// </summary>
        protected ExtendedParamsDataInfo(Int32 exParamsCount)
        {
            this.ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, String baseParamName)
        {
            String paramName = String.Format("{0}_ex_params_count", baseParamName);
            if (!message.IsExists(paramName))
                throw new ArgumentException("MDL parser version too old!");
            return new ExtendedParamsDataInfo(message.GetParamAsInt32(paramName));
        }
    }

    /// <summary>
    /// The delimiters are control codes 1 to 5. SEPARATOR1 to SEPARATOR3 reuse codes 1 to 3, so
    /// text split on either set breaks at the same characters.
    /// </summary>
    internal static class SeparatorConfig
    {
        internal readonly static Char CII_TYPE_DELIM = (Char)0x001;
        internal readonly static Char CII_PARAM_NAME_DELIM = (Char)0x002;
        internal readonly static Char CII_PARAM_NAMES_DELIM = (Char)0x003;
        internal readonly static Char CII_PARAM_DELIM = (Char)0x004;
        internal readonly static Char CII_INSTANCE_DELIM = (Char)0x005;  // object en/des/creation etc.
        internal readonly static Char SEPARATOR1 = (Char)0x001;            // параметры и пр.
        internal readonly static Char SEPARATOR2 = (Char)0x002;            // параметры и пр.
        internal readonly static Char SEPARATOR3 = (Char)0x003;            // параметры и пр.
    }
}
