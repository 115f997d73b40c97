/*
 * Builds and sends one HTML mail. Callers fill the shared properties object with recipients,
 * subject, body and attachment paths, then call SendMail. SendMail reads the SMTP_* app settings
 * at send time and disposes the message and client once the send returns or throws.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Mail;

namespace IxneNia.CommonUtility
{
    /// <summary>
    /// Sends one mail over SMTP; host, port, sender, credentials and SSL come from the SMTP_*
    /// settings.
    /// </summary>
    public class EmailService
    {
        public MailProperties properties { get; } = new MailProperties();

        public class MailProperties
        {
            public List<MailAddress> ToEmail { get; } = new List<MailAddress>();
            public string MailSubject { get; set; }
            public string MailBody { get; set; }
            public List<string> MailAttachPath { get; } = new List<string>();

            public void AddToEmail(string email)
            {
                // MailAddress checks the address format here, so a malformed or empty address
                // throws when it is added, not at send time.
                ToEmail.Add(new MailAddress(email));
            }

            public void AddToEmail(string email, string name)
            {
                ToEmail.Add(new MailAddress(email, name));
            }
        }

        public void SendMail()
        {
            // Convert.ToInt32 turns a missing SMTP_PORT setting into 0.
            using (MailMessage mail = new MailMessage())
            using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SMTP_HOST"], Convert.ToInt32(ConfigurationManager.AppSettings["SMTP_PORT"])))
            {
                mail.From = new MailAddress(ConfigurationManager.AppSettings["SMTP_FROM"]);
                properties.ToEmail.ForEach(mail.To.Add);
                mail.Subject = properties.MailSubject;
                mail.Body = properties.MailBody;
                mail.IsBodyHtml = true;
                foreach (string path in properties.MailAttachPath)
                {
                    mail.Attachments.Add(new Attachment(path));
                }
                string user = ConfigurationManager.AppSettings["SMTP_USER"];
                // Credentials are set only when SMTP_USER is non-empty; otherwise the client sends
                // without them.
                if (!string.IsNullOrEmpty(user))
                {
                    client.Credentials = new NetworkCredential(user, ConfigurationManager.AppSettings["SMTP_PASSWORD"]);
                }
                // Convert.ToBoolean turns a missing SMTP_SSL setting into false.
                client.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["SMTP_SSL"]);
                client.Send(mail);
            }
        }
    }
}
