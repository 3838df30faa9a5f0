/*
 * Kind of an FTP entry: a plain file or a directory.
 */
namespace Lordenix.Ftp.Models
{
    public enum FtpFileType
    {
        File,
        Directory
    }
}
