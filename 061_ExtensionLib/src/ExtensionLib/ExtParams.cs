/*
 * Holds key names as internal string constants: one for a MAC address, one plain key, and five for
 * SMTP server, port, user, password and sender address.
 */
namespace ExtensionLib
{
    internal static class ExtParams
    {
        #region Internal constants

        /// <summary>
        /// Unlike the other keys, this text starts with an underscore.
        /// </summary>
        internal const string MAC = "_mac_address";
        internal const string KEY = "key";
        internal const string SMTP_SERVER = "smtp_server";
        internal const string SMTP_PORT = "smtp_port";
        internal const string SMTP_USER = "smtp_user";
        internal const string SMTP_PASS = "smtp_pass";
        internal const string SMTP_MAILING_ADDRESS = "mailing_address";
        #endregion Internal constants
    }
}
