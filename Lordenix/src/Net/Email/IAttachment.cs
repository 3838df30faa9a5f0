/*
 * Contract for objects that build a System.Net.Mail attachment for an outgoing message.
 */
using System.Net.Mail;

namespace Lordenix.Net.Email
{
    public interface IAttachment
    {
        Attachment GenerateAttachment();
    }
}
