using System.Net.Mail;

namespace Lordenix.Net.Email
{
    /// <summary>
    /// Describes an attachment by file path and turns it into a System.Net.Mail Attachment on
    /// demand.
    /// </summary>
    public class FileAttachment : IAttachment
    {
        public FileAttachment()
        {

        }
        public FileAttachment(string file)
        {
            this.FileName = file;
        }
        public string FileName { get; set; }

        public string Type
        {
            get { return "File"; }
        }

        public Attachment GenerateAttachment()
        {
            // Builds a new Attachment from the path on each call, so the file must exist at that
            // moment.
            return new Attachment(this.FileName);
        }

    }
}
