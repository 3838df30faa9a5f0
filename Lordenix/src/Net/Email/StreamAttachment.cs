/*
 * Wraps a stream and a file name as an attachment source. It rewinds the stream each time it
 * builds an Attachment.
 */
using System;
using System.Net.Mail;
using System.IO;
using System.Net.Mime;

namespace Lordenix.Net.Email
{
    public class StreamAttachment:IAttachment
    {
        public StreamAttachment()
        {

        }
        public StreamAttachment(Stream data,string fileName)
        {
            this.Data=data;
            this.FileName = fileName;
        }
        public string FileName { get; set; }

        public string Type
        {
            get { return "Stream"; }
        }

        public System.IO.Stream Data { get; set; }

        public System.Net.Mime.ContentType MimeType { get; set; }

        public Attachment GenerateAttachment()
        {
            // Rewinding lets the same stream be attached again after an earlier read. Data must
            // therefore be set and seekable.
            this.Data.Position = 0;
            return new Attachment(this.Data, this.FileName);
        }
    }
}
