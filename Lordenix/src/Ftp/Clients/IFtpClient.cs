using Lordenix.Models;

namespace Lordenix.Ftp.Clients
{
    /// <summary>
    /// A client bound to one FtpServer, see <see cref="Lordenix.Ftp.FtpService.BuildFtpClient"/>.
    /// </summary>
    public interface IFtpClient : System.IDisposable
    {
        ActionResult<bool> TestConnection();
    }
}
