/*
 * Mails an image as a BMP attachment over SMTP. Mailer carries the server, port, login and sender
 * address. MailIt encodes the image into a memory stream, rewinds it, and builds a message with a
 * fixed subject and no body. It then sends the message over SSL with the stored credentials.
 */
namespace ExtensionLib
{
    using obsavan.Properties;
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using DrawingImage = System.Drawing.Image;
    using DrawingBitmap = System.Drawing.Bitmap;

    internal static class MailQrCode
    {
        #region Public methods

        /// <summary>
        /// qrImg must really be a Bitmap, or the cast throws InvalidCastException; it is re-encoded
        /// as BMP whatever its source format.
        /// </summary>
        internal static void MailIt(Mailer mailer, String destinationEmail, DrawingImage qrImg)
        {
            // Any failure, from a bad address to a refused connection, is passed on, so callers
            // learn whether the mail went out.
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    ((DrawingBitmap)qrImg).Save(ms, ImageFormat.Bmp);
                    // Saving leaves the position at the end, so without this rewind the attachment
                    // would read nothing.
                    ms.Position = 0;
                    MailMessage mail = new MailMessage();
                    mail.Subject = "TORTAVIO";
                    mail.IsBodyHtml = false;
                    mail.From = new MailAddress(mailer.MailingAddress);
                    mail.To.Add(new MailAddress(destinationEmail));
                    mail.Attachments.Add(new Attachment(ms, "qr.bmp"));
                    var smtpClient = new SmtpClient(mailer.SmtpServer, mailer.SmtpPort)
                    {
                        EnableSsl = true,
                        Credentials = new NetworkCredential(mailer.SmtpUser, mailer.SmtpPass)
                    };
                    smtpClient.Send(mail);
                }
            }
            catch (Exception) { throw; }
        }
        #endregion Public methods
    }

    /// <summary>
    /// Nothing checks these settings, so bad values show up only as exceptions from MailIt.
    /// </summary>
    internal class Mailer
    {
        #region Public properties

        internal string SmtpServer { get; private set; }
        internal int SmtpPort { get; private set; }
        internal string SmtpUser { get; private set; }
        internal string SmtpPass { get; private set; }
        internal string MailingAddress { get; private set; }
        #endregion Public properties

        #region Constructors

        internal Mailer(String server, int port, String user, String pass, String addr)
        {
            SmtpServer = server;
            SmtpPort = port;
            SmtpUser = user;
            SmtpPass = pass;
            MailingAddress = addr;
        }
        #endregion Constructors
    }
}
