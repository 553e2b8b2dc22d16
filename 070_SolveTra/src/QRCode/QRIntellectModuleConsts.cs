/*
 * Groups string constants into nested static classes for action names, object names and parameter
 * keys.
 */
namespace SolveTra.QRCode
{
    class QRIntellectModuleConsts
    {
        internal static class Actions
        {
            internal const string GET_PERSON_QR_CODE = "GET_PERSON_QR_CODE";
        }


        internal static class Objects
        {
            internal const string ZALRIFEN = "ZALRIFEN";
        }

        internal static class Params
        {
            // ZALRIFEN
            internal const string ZALRIFEN_QR_CODE = "zalrifen_qr_code";

            /// <summary>
            /// These keys name SMTP connection and mailing settings, kept in the same Params class
            /// as the ZALRIFEN key.
            /// </summary>
            internal const string SMTP_SERVER = "smtp_server";
            internal const string SMTP_PORT = "smtp_port";
            internal const string SMTP_USER = "smtp_user";
            internal const string SMTP_PASS = "smtp_pass";
            internal const string MAILING_ADDRESS = "mailing_address";

            internal const string SMTP_ENCRYPTION = "smtp_encryption";
        }
    }
}
