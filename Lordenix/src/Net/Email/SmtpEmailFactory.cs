using System.Collections.Generic;
using System.Net.Mail;

namespace Lordenix.Net.Email
{
    /// <summary>
    /// Provides a mechanism for building a <see cref="SmtpClient"/> with the appropriate settings and for creating
    /// instances of <see cref="SMTPManager"/> that can utilize those settings.
    /// </summary>
    public static class SmtpEmailFactory
    {

        /// <summary>
        /// Retrieves the current saved SMTP email settings.
        /// </summary>
        public static SMTPManager CreateSavedManager(LordenixCore core)
        {
            SMTPManager manager= new Email.SMTPManager(core);

            SmtpEmailSettings settings = new SmtpEmailSettings(core);
            IEnumerable<SmtpEmailSettings> list= settings.GetList<SmtpEmailSettings>();



            return null;
        }


        /// <summary>
        /// Generates a new <see cref="SMTPManager"/> based upon network settings specified.
        /// </summary>
        /// <param name="smtpHost">The mail server that will send the messages.</param>
        /// <param name="secure">Determines if the connection to the SMTP server should utilize SSL security.</param>
        /// <returns>A configured <see cref="SMTPManager"/>.</returns>
        public static SMTPManager CreateNetManager(LordenixCore core,string smtpHost, bool secure)
        {
            return CreateNetManager(core, smtpHost, secure, string.Empty, string.Empty, (secure ? 465 : 25), string.Empty);
        }

        public static SMTPManager CreateNetManager(LordenixCore core,string smtpHost, bool secure, string userName, string password)
        {
            return CreateNetManager(core, smtpHost, secure, userName, password
                , (secure ? 465 : 25), string.Empty);
        }

        public static SMTPManager CreateNetManager(LordenixCore core, string smtpHost, bool secure, string userName, string password
                                            , int port)
        {
            return CreateNetManager(core, smtpHost, secure, userName, password, port, string.Empty);
        }

        public static SMTPManager CreateNetManager(LordenixCore core,string smtpHost, bool secure, string userName, string password
                                            , int port, string domain)
        {
            SMTPManager manager = new Email.SMTPManager(core);

            Client client = new Client()
            {
                DeliveryMethod = SmtpDeliveryMethod.Network,
                Domain = domain,
                Folder = string.Empty,
                Password = password,
                Port = port,
                Secured = secure,
                SmtpHost = smtpHost,
                UserName = userName
            };
            client.ReInitialize();
            
            manager.Client = client;
            return manager;
        }

        public static SMTPManager CreateFileManager(LordenixCore core,string directory)
        {
            SMTPManager manager = new Email.SMTPManager(core);

            Client client = new Client()
            {
                DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory,
                Folder= directory
            };
            client.ReInitialize();
            
            client.ReInitialize();
            manager.Client = client;
            return manager;
        }




    }
}
