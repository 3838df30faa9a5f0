/*
 * Converts the library's own mail model into a System.Net.Mail MailMessage and hands it to the
 * configured Client for sending. The shorter SendMail overloads build a single-recipient Mail and
 * pass it to SendMail(Mail), which converts it through MailToMailMessage and then calls
 * Client.SendMail. Client and Defaults are shared settable properties. Client must be assigned
 * before sending or before setting SendASync, while Defaults may stay null.
 */
using System;
using System.Net.Mail;
using Lordenix.Net.Email;

namespace Lordenix.Net.Email
{
    public class SMTPManager:IEmailManager
    {
        /// <summary>
        /// The core is mandatory, so a null argument fails at construction rather than on first
        /// use.
        /// </summary>
        public SMTPManager(LordenixCore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            this.core = core;
        }
        public Client Client { get; set; }
        public EmailDefaults Defaults { get; set; }
        public LordenixCore core { get; set; }
        
        /// <summary>
        /// Indicates if the the client's <see cref="SMTPManager.SendMail(string,string,string,string)">SendMail</see> method should send the email asynchrnously by calling <see cref="System.Net.Mail.SmtpClient.SendAsync">SendAsync</see> or synchronously by calling <see cref="System.Net.Mail.SmtpClient.Send">Send</see>. The default setting is false.
        /// </summary>
        public bool SendASync
        {
            // Reads as false while no Client is assigned, so the getter never throws.
            get { return this.Client!=null && this.Client.SendASync; }
            set 
            {
                // The flag is stored on the Client, so setting it needs one.
                if (this.Client == null)
                {
                    throw new ApplicationException("Email client has not yet been set.");
                }
                this.Client.SendASync = value; 
            }
        }

        public void SendMail(string to, string subject, string body)
        {
            // A null attachment means none, because the four-argument overload skips blank paths.
            SendMail(to, subject, body, null);
        }

        public void SendMail(string to, string subject, string body, string attachment)
        {
            Mail mail = new Mail();
            // Only one To address is filled in; the sender, CC and BCC stay as the new Mail
            // provides them.
            mail.ToAddresses.Add(new EMailAddress() { Address = to });
            mail.Subject = subject;
            mail.Body = body;
            // A blank or whitespace path adds no attachment.
            if (!string.IsNullOrWhiteSpace(attachment))
            {
                mail.Attachments.Add(new FileAttachment(attachment));
            }
            SendMail(mail);
        }

        public void SendMail(Mail mail)
        {
            // Client must already be set; the converted message goes to it with no further check
            // here.
            this.Client.SendMail(MailToMailMessage(mail));
        }

        public MailMessage MailToMailMessage(Mail mail)
        {
            MailMessage mailMessage = new MailMessage();
            // The sender comes from the mail's own address if it has one, otherwise from the
            // Defaults sender address with its display name. If neither is set, From stays unset.
            // mail.FromAddress itself must not be null.
            if (string.IsNullOrWhiteSpace(mail.FromAddress.Address))
            {
                // Without a default sender the SMTP settings' sender applies.
                if (!string.IsNullOrWhiteSpace(this.Defaults?.DefaultSenderAddress))
                {
                    mailMessage.From = new System.Net.Mail.MailAddress(this.Defaults.DefaultSenderAddress,this.Defaults.DefaultSenderDisplayName);
                }
            }
            else
            {
                mailMessage.From = EmailAddressToMailAddress(mail.FromAddress);
            }
            

            // Each address goes through the MailAddress constructor, which throws on a malformed
            // address before anything is sent.
            foreach (EMailAddress address in mail.ToAddresses)
            {
                mailMessage.To.Add(EmailAddressToMailAddress(address));
            }
            foreach (EMailAddress address in mail.CCAddresses)
            {
                mailMessage.CC.Add(EmailAddressToMailAddress(address));
            }
            foreach (EMailAddress address in mail.BCCAddresses)
            {
                mailMessage.Bcc.Add(EmailAddressToMailAddress(address));
            }

            mailMessage.Subject = mail.Subject;
            mailMessage.Body = mail.Body;
            mailMessage.IsBodyHtml = mail.UseHtml;
            // Each attachment produces its own framework Attachment through GenerateAttachment,
            // added in list order.
            mail.Attachments.ForEach(attachment =>
                                        mailMessage.Attachments.Add(attachment.GenerateAttachment()));

            return mailMessage;
        }

        private MailAddress EmailAddressToMailAddress(EMailAddress address)
        {
            return new MailAddress(address.Address, address.DisplayName);
        }
    }
}
