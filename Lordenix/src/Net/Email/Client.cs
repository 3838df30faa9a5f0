/*
 * Wraps an SmtpClient that is built from the connection properties on this object, and counts the
 * mails handed to it. The SmtpClient copies those settings only when ReInitialize builds it, so
 * ReInitialize must be called again after any property change. SendMail and SendMailAsync build
 * the client lazily if none exists yet. In async mode the SendCompleted handler lowers
 * MailsOutstanding and traces any error.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Lordenix.Net.Email
{
    public class Client
    {
        public Client()
        {
        }

        public SmtpClient client { get; set; }

        public SmtpDeliveryMethod DeliveryMethod { get; set; }
        public bool SendASync { get; set; }
        public string SmtpHost { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public bool Secured { get; set; }
        public string Folder { get; set; }

        public int MailsOutstanding { get; set; }

        /// <summary>
        /// Disposes any previous SmtpClient before building a fresh one. Only the new instance gets
        /// a SendCompleted subscription.
        /// </summary>
        public void ReInitialize()
        {
            if (this.client != null)
            {
                this.client.Dispose();
            }
            this.client = new SmtpClient()
            {
                DeliveryMethod = this.DeliveryMethod,
                Host = this.SmtpHost,
                Credentials = new NetworkCredential(this.UserName, this.Password, this.Domain),
                Port = this.Port,
                EnableSsl = this.Secured,
                PickupDirectoryLocation = this.Folder
            };

            this.client.DeliveryMethod = this.DeliveryMethod;
            this.client.SendCompleted += client_SendCompleted;
        }

        private void client_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Runs when a SendAsync call finishes. The counter goes down whether the send
            // succeeded or failed, and a failure is only traced, not rethrown to the caller.
            this.MailsOutstanding--;
            if (e.Error != null)
            {
                System.Diagnostics.Trace.TraceError(e.Error.ToString());
            }
        }



        public void SendMail(MailMessage mail)
        {
            if (this.client == null)
            {
                ReInitialize();
            }
            this.MailsOutstanding++;

            if (this.SendASync)
            {
                // Returns at once and passes the subject as the user token. Completion is reported
                // later through client_SendCompleted.
                this.client.SendAsync(mail, mail.Subject);
            }
            else
            {
                this.client.Send(mail);
            }
        }

        public async Task SendMailAsync(MailMessage mail)
        {
            if (this.client == null)
            {
                ReInitialize();
            }
            this.MailsOutstanding++;
            await this.client.SendMailAsync(mail);
        }
    }
}
