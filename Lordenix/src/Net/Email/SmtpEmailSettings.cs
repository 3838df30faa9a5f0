/*
 * Persisted SMTP settings that can configure an SMTPManager. ImplementManager copies the
 * connection values into a new Client, builds its SmtpClient, and fills the manager's default
 * sender and its CC and BCC lists from comma-separated strings.
 */
using System;
using System.Net.Mail;
using Lordenix.DataAwareObject;

namespace Lordenix.Net.Email
{
    public class SmtpEmailSettings:DataAwareObject.DataAwareObject
    {
        //Force such that it must be core.
        public SmtpEmailSettings(LordenixCore core)
            :base(core)
        {

        }
        public string smtpHostName { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int port { get; set; }
        public bool Secured { get; set; }
        public string Folder { get; set; }
        public SmtpDeliveryMethod DeliveryMethod   { get; set; }     
        public string DefaultSender { get; set; }
        public string DefaultCC  { get; set; }
        public string DefaultBCC  { get; set; }

        public void ImplementManager(SMTPManager manager)
        {
            manager.Client = new Client()
            {
                DeliveryMethod = this.DeliveryMethod,
                Domain = this.Domain,
                Folder = this.Folder,
                Password = this.Password,
                Port = this.port,
                Secured = this.Secured,
                SmtpHost = this.smtpHostName,
                UserName = this.UserName,
            };
            
            // Replaces any defaults the manager already had. Only the sender address is set from
            // these settings.
            manager.Defaults = new EmailDefaults() { DefaultSenderAddress = this.DefaultSender };
            // Must run after the Client properties are set, because the SmtpClient copies them
            // only when it is built.
            manager.Client.ReInitialize();
            if (!string.IsNullOrWhiteSpace(this.DefaultCC))
            {
                foreach(string address in this.DefaultCC.Split(','))
                {
                    manager.Defaults.DefaultCCAddresses.Add(address);
                }
            }
            if (!string.IsNullOrWhiteSpace(this.DefaultBCC))
            {
                foreach(string address in this.DefaultBCC.Split(','))
                {
                    manager.Defaults.DefaultBCCAddresses.Add(address);
                }
            }

        }

    }

}
