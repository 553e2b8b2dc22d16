/*
 * Carries the password, activation and network options of one SADP routine and moves them as text:
 * the public fields are written to XML and wrapped in Base64, and TryParse reverses both steps.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace QuadeDor
{
    [Serializable]
    public class SADPRoutineSettings
    {
        /// <summary>Новый пароль</summary>
        public string Password;
        /// <summary>Перезаписывать пароль?</summary>
        public bool OverwritePassword, Activate, SetupNetwork, DHCPEnabled;

        public string IpAddress;
        /// <summary>Порт модуля (рекомендуется стандартный)</summary>
        public ushort IpPort;
        public string SubnetMask;
        public string Gateway;
        /// <summary>Перезаписывать настройки сети и порта?</summary>
        public bool OverwriteNetSettings;
        #region сериализация
        internal string GetSerializedBase64String()
        {
            var str = new StringWriter();
            new XmlSerializer(typeof(SADPRoutineSettings)).Serialize(str, this);
            // The XML text becomes bytes with Encoding.Default, the same encoding TryParse reads
            // with, so a string made where that default differs may not read back.
            return Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(str.ToString()));
        }

        internal static bool TryParse(string base64Data, out SADPRoutineSettings settings)
        {
            // Bad Base64, malformed XML or a null string all land in the catch, which returns
            // false with settings set to null.
            try
            {
                settings = new XmlSerializer(typeof(SADPRoutineSettings)).Deserialize(
                    new StringReader(System.Text.Encoding.Default.GetString(Convert.FromBase64String(base64Data)))) as SADPRoutineSettings;

                return true;
            }
            catch
            {
                settings = null;
                return false;
            }
        }
        #endregion

    }
}
