namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Parameters for a log message (paarameters, local and native value string, resource key (if parameter is a standard string)
    /// </summary>
    public class LogParameter
    {
        /// <summary>
        /// For resource-backed strings the local value is the translated text itself and there is
        /// no native value.
        /// </summary>
        public LogParameter(string param, string resourceKey)
        {
            Param = param;
            LocalValue = param;
            NativeValue = null;
            ResourceKey = resourceKey;
        }

        /// <summary>
        /// ResourceKey stays null here; for strings it is only set by the other constructor.
        /// </summary>
        public LogParameter(object param, string localValue, string nativeValue)
        {
            Param = param;
            LocalValue = localValue;
            NativeValue = nativeValue;
            ResourceKey = null;
        }

        public object Param { get; private set; }

        public string LocalValue { get; private set; }

        public string NativeValue { get; private set; }

        public string ResourceKey { get; private set; }
    }
}
