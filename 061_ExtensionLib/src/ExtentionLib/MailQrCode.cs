/*
 * Emails an image as a BMP attachment over SMTP. The sender address, server, port and credentials
 * all come from a Mailer instance.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Mail;
using System.Net;

namespace ExtentionLib
{
    internal static class MailQrCode
    {
        internal static void MailIt(Mailer mailer, string destinationEmail, Image qrImg)
        {
            try
            {
                // The stream must stay open until Send completes, because the Attachment reads
                // from it lazily. This is why the whole send sits inside the using block.
                using (MemoryStream ms = new MemoryStream())
                {
                    // Only a Bitmap is accepted; any other Image type gives null here and the send
                    // fails.
                    Bitmap qrBmp = qrImg as Bitmap;
                    qrBmp.Save(ms, ImageFormat.Bmp);
                    // Rewinds after Save, since Save leaves the position at the end. Without this
                    // the Attachment would read from the end and send an empty file.
                    ms.Position = 0;

                    MailMessage mailMessage = new MailMessage();
                    mailMessage.Subject = "TORTAVIO";
                    mailMessage.IsBodyHtml = false;
                    mailMessage.From = new MailAddress(mailer.MailingAddress);
                    mailMessage.To.Add(new MailAddress(destinationEmail));
                    mailMessage.Attachments.Add(new Attachment(ms, @"qr.bmp"));

                    SmtpClient smtpClient = new SmtpClient(mailer.SmtpServer, mailer.SmtpPort);
                    // SSL is always enabled, so the configured server and port must accept an
                    // encrypted SMTP connection.
                    smtpClient.EnableSsl = true;

                    smtpClient.Credentials = new NetworkCredential(mailer.SmtpUser, mailer.SmtpPass);
                    smtpClient.Send(mailMessage);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
