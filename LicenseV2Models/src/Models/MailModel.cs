/*
 * Plain mail message fields held as strings: the to, cc, bcc and from addresses, the subject and
 * the body.
 */
namespace LicenseV2Models.Models
{
    public class MailModel
    {
        public string ToAddress { get; set; }
        public string CcAddress { get; set; }
        public string BccAddress { get; set; }
        public string FromAddress { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
