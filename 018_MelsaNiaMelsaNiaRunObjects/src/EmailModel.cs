/*
 * Holds LDAP and SMTP settings and notification texts taken from the parameters of a settings Msg.
 * The constructor copies each value from its underscore-prefixed parameter as a string, and only
 * NotifyUserAboutNoCert is read as a bool. ToEmail, Subject and Body are not set by the
 * constructor and stay null until a caller assigns them.
 */
using DRAREREX.Misc;
using System.Security.Cryptography;

namespace MelsaNia.MelsaNiaRun.Objects
{
    public class EmailModel
    {
        public string LdapPath { get; set; }
        public string LdapUser { get; set; }
        public string LdapPass { get; set; }
        public string WrongCertTitle { get; set; }
        public string WrongCertMessage { get; set; }
        public string SmtpHost { get; set; }
        public string SmtpPort { get; set; }
        public string SmtpUser { get; set; }
        public string SmtpPass { get; set; }
        public string SmtpTitle { get; set; }
        public string SmtpMessage { get; set; }
        public string SmtpSecurity { get; set; }
        public string DeleteTitle { get; set; }
        public string DeleteMessage { get; set; }
        public bool NotifyUserAboutNoCert { get; set; }
        public string FromEmail { get; set; }
        public string ToEmail { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public EmailModel(Msg msg)
        {
            LdapPath = msg.GetParam("_ldap_server");
            LdapUser = msg.GetParam("_ldap_login");
            LdapPass = msg.GetParam("_ldap_password");
            SmtpHost = msg.GetParam("_smtp_server");
            // The port is kept as the raw parameter string, and any conversion to a number is left
            // to whoever uses the model.
            SmtpPort = msg.GetParam("_smtp_port");
            SmtpUser = msg.GetParam("_smtp_login");
            SmtpPass = msg.GetParam("_smtp_password");
            SmtpTitle = msg.GetParam("_smtp_title");
            SmtpMessage = msg.GetParam("_smtp_message");
            SmtpSecurity = msg.GetParam("_smtp_security");
            WrongCertTitle = msg.GetParam("_wrong_cert_title");
            WrongCertMessage = msg.GetParam("_wrong_cert_message");
            DeleteTitle = msg.GetParam("_smtp_delete_title");
            DeleteMessage = msg.GetParam("_smtp_delete_message");
            NotifyUserAboutNoCert = msg.GetParamAsBool("_notify_user_no_cert_email");
            // FromEmail comes from _smtp_email, which is the only address read from the message.
            FromEmail = msg.GetParam("_smtp_email");            
        }
    }
}
