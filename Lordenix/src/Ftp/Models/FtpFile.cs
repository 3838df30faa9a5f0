/*
 * One entry of a remote listing: its kind, name and full remote path.
 */
namespace Lordenix.Ftp.Models
{
    public class FtpFile
    {
        public FtpFileType FileType { get; set; }

        public string Name { get; set; }

        public string AbsolutePath { get; set; }
    }
}
