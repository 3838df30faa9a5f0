/*
 * Plain holder for a stream, its file extension and a flag saying whether it has data.
 */
using System.IO;

namespace ReportContracts.Models
{
    public class FileStreamInfo
    {
        public Stream FileStream { get; set; }
        public string Extension { get; set; }
        public bool HasData { get; set; }
    }
}
