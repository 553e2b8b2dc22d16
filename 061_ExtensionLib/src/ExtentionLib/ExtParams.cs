/*
 * String constants naming parameter keys for a device MAC address, a key, and the SMTP server,
 * port, user, password and sender address.
 */
namespace ExtentionLib
{
    internal static class ExtParams
    {
        internal const string MAC = "_mac_address";
        internal const string KEY = "key";
        internal const string SMTP_SERVER = "smtp_server";
        internal const string SMTP_PORT = "smtp_port";
        internal const string SMTP_USER = "smtp_user";
        internal const string SMTP_PASS = "smtp_pass";
        internal const string SMTP_MAILING_ADDRESS = "mailing_address";
    }
}
