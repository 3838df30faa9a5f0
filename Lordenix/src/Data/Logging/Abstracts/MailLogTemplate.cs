/*
 * Sends each log entry as its own email over SMTP with SSL, using a host, port, sender, password,
 * recipient list and subject prefix that a subclass sets in its constructor. Every Write overload
 * ends in MailMessage, which builds the subject, splits the recipients, attaches exception details
 * as an XML file and hands the mail to sendMail. Send failures are printed to the console and not
 * thrown, so a logging call does not fail when mail cannot be sent. A MessageCollection produces
 * one email per entry.
 */
using Lordenix.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace Lordenix.Data.Logging.Abstracts
{
    public abstract class MailLogTemplate : LogTemplate
    {
        protected MailLogTemplate(LordenixCore core) : base(core)
        {
        }

        protected string Host { get; set; }
        protected string ToEmails { get; set; }
        protected string FromEmail { get; set; }
        protected string Password { get; set; }
        protected string BaseSubject { get; set; }
        protected int Port { get; set; }

        /// <summary>
        /// With no recipients set, nothing is sent and a note goes to the console. For the subject,
        /// severity Error, BaseSubject "App" and logName "Jobs" give "Error - App - Jobs", while a
        /// blank logName gives "Error - App".
        /// </summary>
        internal void MailMessage(string message, string logName, Severity severity = Severity.Note, Exception ex = null)
        {
            if (string.IsNullOrWhiteSpace(ToEmails))
            {
                Console.WriteLine("MailLogTemplate: To Email address not set.");
                return;
            }

            var mail = new MailMessage
            {
                From = new MailAddress(FromEmail),

                Subject = string.IsNullOrWhiteSpace(logName) ? $"{severity} - {BaseSubject}" : $"{severity} - {BaseSubject} - {logName}"
            };

            // ToEmails is split on semicolons and each piece is trimmed. For example, "one; ;two"
            // adds "one" and "two", and the blank piece is skipped.
            foreach (var e in ToEmails.Split(';').Select(e => e.Trim()).AsEnumerable())
            {
                if (!string.IsNullOrWhiteSpace(e)) mail.To.Add(e);
            }

            mail.Body = message;

            if (ex != null)
            {
                // The stream backs the attachment and has to stay readable until the mail is sent.
                // Disposing the MailMessage afterwards disposes its attachments as well.
                var s = new MemoryStream();
                mail.Attachments.Add(ExceptionToAttachment(s, ex));

                // For a type-load failure, the first of its LoaderExceptions is attached as a
                // second XML file next to the outer exception.
                if (ex is ReflectionTypeLoadException)
                {
                    var reflectionEx = (ReflectionTypeLoadException)ex;

                    var exs = reflectionEx.LoaderExceptions;

                    var s2 = new MemoryStream();
                    mail.Attachments.Add(ExceptionToAttachment(s2, exs[0]));
                }
            }

            sendMail(mail);
            // Reached after sendMail returns, whether or not sending succeeded, because sendMail
            // catches its own errors.
            mail.Dispose();
        }

        /// <summary>
        /// Saves the exception's XML document into the stream and rewinds it to the start, so the
        /// attachment reads the whole document. The file name uses the current local time in the
        /// format dd_MM_yyyy hh-mm-ss, where hh is a 12-hour clock with no AM/PM marker.
        /// </summary>
        public Attachment ExceptionToAttachment(Stream s, Exception ex)
        {
            ex.GetExceptionDocument().Save(s);
            s.Flush();
            s.Position = 0;

            return new Attachment(s, DateTime.Now.ToString("dd_MM_yyyy hh-mm-ss") + ".xml");
        }

        public void sendMail(MailMessage mail)
        {
            var client = new SmtpClient(Host);    // Your Host name like smtp.gmail.com
            client.Port = Port;   // Your Port Numer. Like 587
            client.UseDefaultCredentials = false;
            client.Credentials = new NetworkCredential(FromEmail, Password); // Your From Email Id and Password

            client.EnableSsl = true;
            // Any error while sending is printed and swallowed, so callers never see it.
            try
            {
                // Send Mail
                client.Send(mail);
            }
            catch (Exception ex)
            {
                // Error
                Console.WriteLine(ex);
            }
        }

        public override void Write(Exception ex, string logName = "")
        {
            // The mail body is only the word "Exception"; the details travel in the XML
            // attachment.
            MailMessage("Exception", logName, Severity.Error, ex);
        }

        public override void Write(string message, Severity severity, string logName = "")
        {
            MailMessage(message, logName, severity);
        }

        public override void Write(string message, string logName = "")
        {
            MailMessage(message, logName, Severity.Note);
        }

        public override void Write(string message, string logName = "", params object[] values)
        {
            // The placeholders are filled from values before any mail is built, so a format
            // mismatch throws here rather than in MailMessage.
            MailMessage(string.Format(message, values), logName, Severity.Note);
        }

        public override void Write(MessageEntry message, string logName = "")
        {
            // The body starts with a "Message" header line and the text. When Details is not
            // blank, it adds an empty line, a "Details" header and the details.
            var sb = new StringBuilder();

            sb.AppendLine("Message");
            sb.AppendLine(message.Message);

            if (!string.IsNullOrWhiteSpace(message.Details))
            {
                sb.AppendLine();
                sb.AppendLine("Details");
                sb.AppendLine(message.Details);
            }

            if (message.Exception != null)
                MailMessage(sb.ToString(), logName, message.Severity, message.Exception);
            else
                MailMessage(sb.ToString(), logName, message.Severity);
        }

        public override void Write(MessageCollection messages, string logName = "")
        {
            // Sends one email per entry; an empty collection sends nothing.
            foreach (var message in messages.Messages)
                Write(message, logName);
        }
    }
}
