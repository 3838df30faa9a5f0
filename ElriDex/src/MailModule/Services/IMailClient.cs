/*
 * Contract for sending one System.Net.Mail message through a mail client.
 */
using System.Net.Mail;

namespace ElriDex.MailModule.Services
{
    public interface IMailClient
    {
        void SendMail(MailMessage mail);
    }
}
