using System.Collections.Generic;
using System.Linq;

namespace Lordenix.Net.Email
{
    /// <summary>
    /// Sender-neutral mail description, turned into a MailMessage by SMTPManager.
    /// </summary>
    public class Mail
    {
        public Mail()
        {
            // Every collection and text starts non-null so callers can add to them at once. A
            // blank FromAddress makes SMTPManager use its default sender.
            this.FromAddress = new EMailAddress();
            this.ToAddresses = new List<EMailAddress>();
            this.CCAddresses = new List<EMailAddress>();
            this.BCCAddresses = new List<EMailAddress>();
            // HTML is the default body format.
            this.UseHtml = true;
            this.Attachments = new List<IAttachment>();
            this.Subject = string.Empty;
            this.Body = string.Empty;
        }

        /// <summary>
        /// Email from address.
        /// </summary>
        public EMailAddress FromAddress { get; set; }

        /// <summary>
        /// List of email addresses for the TO list.
        /// </summary>
        public List<EMailAddress> ToAddresses { get; set; }

        /// <summary>
        /// List of email addresses for the CC list.
        /// </summary>
        public List<EMailAddress> CCAddresses { get; set; }

        /// <summary>
        /// List of email addresses for the BCC list.
        /// </summary>
        public List<EMailAddress> BCCAddresses { get; set; }

        /// <summary>
        /// Email subject line.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The body of the email message.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Determines if the email is sent as plain text or HTML. Defaults to true.
        /// </summary>
        public bool UseHtml { get; set; }

        /// <summary>
        /// The collection of attachments that will be added to the email.
        /// </summary>
        public List<IAttachment> Attachments { get; set; }

        public void AddAttachment(IAttachment attachment)
        {
            this.Attachments.Add(attachment);
        }
    }
}
