/*
 * Read-only SMTP settings, set once in the constructor and read by MailIt to address the message
 * and authenticate the SMTP client.
 */
namespace ExtentionLib
{
    internal class Mailer
    {
        internal string SmtpServer { get; private set; }
        internal int SmtpPort { get; private set; }
        internal string SmtpUser { get; private set; }
        internal string SmtpPass { get; private set; }
        internal string MailingAddress {get; private set; }

        internal Mailer(string server, int port, string user, string pass, string addr)
        {
            SmtpServer = server;
            SmtpPort = port;
            SmtpUser = user;
            SmtpPass = pass;
            MailingAddress = addr;
        }
    }
}
