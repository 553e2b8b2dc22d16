using System;
using System.Runtime.Serialization;
using Rennovio.Cams.Core;

namespace Rennovio.Cams.DataTransfer
{
    /// <summary>
    /// Version attribute for this transfer type; a version mismatch requires an upgrade rather than
    /// a fallback.
    /// </summary>
    [PropertyTransferVersionAttribute("LogPropertyTransfer", 1.0, "",
    "Client_C0167_LogPTDecription",/*en="Used when the client sends a log entry to the log server*/
    PropertyTransferVersionAttribute.IF_MISSING_ACTION.NOTIFY,
    "Client_C0125_VersionMissingNotify", /*en="There should be one, but no Version set-up missing Log User PropertyTransfer"*/
    PropertyTransferVersionAttribute.IF_MISMATCH_ACTION.UPGRADE_REQUIRED,
    "Client_C0129_VersionMismatchUpgradeRequired")] /*en="Version set-up mismatch. Versions with no backwards compatibility - Upgrade Required"*/
    [Serializable]
    public class LogPropertyTransfer
    {
        public string ResourceKey
        {
            get;
            set;
        }
        public string Message
        {
            get;
            set;
        }
        public string CallStack
        {
            get;
            set;
        }
        public bool IsServerLog
        {
            get;
            set;
        }
        public int Destination
        {
            get;
            set;
        }
        public string LogParametersString
        {
            get;
            set;
        }
        public int Category
        {
            get;
            set;
        }
        public MessageSeverity Severity
        {
            get;
            set;
        }

        public LogPropertyTransfer()
        {
            // Starts with an empty Parameters element so the string is valid XML even when no
            // parameters are given.
            LogParametersString = "<Parameters />";
        }

        public LogPropertyTransfer(string resourceKey)
        {
            ResourceKey = resourceKey;
            LogParametersString = "<Parameters />";
        }

        public LogPropertyTransfer(
            string resourceKey,
            int category,
            MessageSeverity severity,
            bool isServerLog,
            string logParametersString)
        {
            ResourceKey = resourceKey;
            Category = category;
            Severity = severity;
            IsServerLog = isServerLog;
            // Passed through unchanged; a null here replaces the empty Parameters default.
            LogParametersString = logParametersString;
        }

        /// <summary>
        /// Returns a serialized byte array containing this instance
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // Requires serialized resourcekey object wrappers + label object wrapper in order to log to the server in text mode
            // Build/serialize data structure
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            bf.Serialize(ms, this);

            // GetBuffer can be larger than the data written, so only ms.Length bytes are copied.
            byte[] buffer = new byte[ms.Length];

            Array.Copy(ms.GetBuffer(), buffer, ms.Length);

            return buffer;
        }

        public static object FromBytes(byte[] buffer)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Without this binder any serializable type in the buffer would be created during
            // deserialization.
            bf.Binder = new LogPropertyTransferBinder();
            System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer);
            object xlObject = null;
            try
            {
                xlObject = bf.Deserialize(ms);
            }
            catch
            {
                // Both malformed data and data containing a rejected type give null.
                return null;
            }
            return xlObject;
        }

        /// <summary>
        /// Only allows the types that make up a log entry to be deserialized
        /// </summary>
        private sealed class LogPropertyTransferBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Matches on type name only and ignores the assembly name, so the same type name
                // from another assembly maps to the local type.
                if (typeName == typeof(LogPropertyTransfer).FullName)
                {
                    return typeof(LogPropertyTransfer);
                }
                if (typeName == typeof(MessageSeverity).FullName)
                {
                    return typeof(MessageSeverity);
                }
                // Every other type stops deserialization, including ones nested in a log entry if
                // fields of other types are ever added.
                throw new SerializationException("Unexpected type in log entry data");
            }
        }
    }
}
