using System;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace mivoBex
{
    /// <summary>
    /// Sends the report mails over SMTP. The server's host, port and SSL come from the environment
    /// variables SMTP_HOST, SMTP_PORT and SMTP_SSL (defaults localhost, 25, off).
    /// </summary>
    public static class EmailUtil
    {
        /// <summary>
        /// Sends an HTML mail from "from" to each address of the comma-separated "to". With isFile
        /// true, path is one file to attach when it exists ("" or null: no attachment); with isFile
        /// false, path is a folder whose files are all attached. A failed send is written to the
        /// console.
        /// </summary>
        public static void SendEmails(string from, string to, string password, string subject, string body, string path, bool isFile)
        {
            try
            {
                using (MailMessage mail = new MailMessage())
                {
                    mail.From = new MailAddress(from);
                    foreach (string address in to.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        mail.To.Add(address.Trim());
                    }
                    mail.Subject = subject;
                    mail.Body = body;
                    mail.IsBodyHtml = true;
                    if (isFile && File.Exists(path))
                    {
                        mail.Attachments.Add(new Attachment(path));
                    }
                    else if (!isFile && Directory.Exists(path))
                    {
                        foreach (string file in Directory.GetFiles(path))
                        {
                            mail.Attachments.Add(new Attachment(file));
                        }
                    }
                    string port = Environment.GetEnvironmentVariable("SMTP_PORT");
                    using (SmtpClient client = new SmtpClient(Environment.GetEnvironmentVariable("SMTP_HOST") ?? "localhost", string.IsNullOrEmpty(port) ? 25 : int.Parse(port)))
                    {
                        client.EnableSsl = string.Equals(Environment.GetEnvironmentVariable("SMTP_SSL"), "true", StringComparison.OrdinalIgnoreCase);
                        client.Credentials = new NetworkCredential(from, password);
                        client.Send(mail);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + " Stack trace: " + ex.StackTrace);
            }
        }
    }
}
