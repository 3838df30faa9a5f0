/*
 * Wraps one FluentFTP client, built from a stored server record, behind the IFtpClient operations
 * that return ActionResults. The constructor decrypts the password and reads host and port from
 * the server's Host URI. Each public operation then calls ConnectClient on that same native client
 * before its own work, and turns socket and FTP command exceptions into failed results that carry
 * the exception message. All operations share the single native client, and Dispose releases it.
 */
using Lordenix.Ftp.Models;
using Lordenix.Helpers.Passwords;
using Lordenix.Models;
using FluentFTP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Lordenix.Ftp.Clients
{
    public class FluentFTPClient : IFtpClient, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and reused by every operation.
        /// </summary>
        private readonly FluentFTP.FtpClient nativeClient;
        private readonly FtpServer ftpServer;

        public FluentFTPClient(FtpServer ftpServer)
        {
            this.ftpServer = ftpServer;

            // The password is stored encrypted (FtpService encrypts it on save), so it is
            // decrypted here only to hand to the native client.
            var pass = ftpServer.Password.DecryptStringAES();

            var uri = new Uri(ftpServer.Host);

            // For a known scheme like ftp, Uri reports that scheme's default port (21), so the
            // explicit-port constructor is used. Only a scheme with no known port, which gives
            // Port -1, falls to the constructor without a port.
            if (uri.IsDefaultPort && uri.Port <= 0)
                this.nativeClient = new FluentFTP.FtpClient(uri.Host, ftpServer.Username, pass);
            else
                this.nativeClient = new FluentFTP.FtpClient(uri.Host, uri.Port, ftpServer.Username, pass);
        }

        /// <summary>
        /// Opens the connection and returns the native client in a valid result. Only a
        /// SocketException becomes a failed result, which carries its message.
        /// </summary>
        private ActionResult<FluentFTP.FtpClient> ConnectClient()
        {
            try
            {
                this.nativeClient.Connect();
            }
            catch (SocketException ex)
            {
                return ActionResultHelpers.ReturnFailedMessage<FtpClient>(null, $"Couldn't connect to the ftp server, {ex.Message}");
            }

            return ActionResultHelpers.ReturnValid<FtpClient>(this.nativeClient);
        }

        public ActionResult<bool> TestConnection()
        {
            ActionResult<FtpClient> connectResult = ConnectClient();
            // connectResult is tested as a bool; a failed connect is passed on with its message,
            // retyped to this method's result.
            if (!connectResult) return connectResult.CopyTo<bool>();

            // The shared native client stays usable once the check ends.
            FtpClient client = connectResult;
            {
                try
                {
                    // Changing into DefaultPath shows that the login can also reach that folder. A
                    // refused command gives a failed result whose message still says the host was
                    // reached.
                    this.nativeClient.SetWorkingDirectory(ftpServer.DefaultPath);
                }
                catch (FtpCommandException e)
                {
                    return ActionResultHelpers.ReturnFailedMessage<bool>(false, $"Connection to the host was made successfully. However, the following error occured: {e.Message}");
                }
            }

            return ActionResultHelpers.ReturnValid<bool>(true);
        }

        public async Task<ActionResult<IEnumerable<FtpFile>>> ListFilesAsync(string path)
        {
            ActionResult<FtpClient> connectResult = ConnectClient();
            if (!connectResult) return connectResult.CopyTo<IEnumerable<FtpFile>>();

            var actualList = await nativeClient.GetListingAsync(path);
            var returnList = new List<FtpFile>();
            // Only directories and plain files are kept, so links and other listing entries are
            // dropped.
            foreach (var file in actualList.Where(file => file.Type == FtpFileSystemObjectType.Directory || file.Type == FtpFileSystemObjectType.File))
            {
                returnList.Add(new FtpFile
                {
                    FileType = file.Type == FtpFileSystemObjectType.Directory ? FtpFileType.Directory : file.Type == FtpFileSystemObjectType.File ? FtpFileType.File : default(FtpFileType),
                    Name = file.Name,
                    AbsolutePath = file.FullName,
                });
            }

            return ActionResultHelpers.ReturnValid<IEnumerable<FtpFile>>(returnList);
        }

        public async Task<ActionResult<bool>> DownloadFileAsync(Stream output, string path)
        {
            ActionResult<FtpClient> connectResult = ConnectClient();
            if (!connectResult) return connectResult.CopyTo<bool>();

            FtpClient client = connectResult;

            try
            {
                await client.DownloadAsync(output, path);
            }
            catch (SocketException ex)
            {
                return ActionResultHelpers.ReturnFailedMessage<bool>(false, ex.Message);
            }
            catch (FtpCommandException ex)
            {
                return ActionResultHelpers.ReturnFailedMessage<bool>(false, ex.Message);
            }

            return ActionResultHelpers.ReturnValid<bool>(true);
        }

        public async Task<ActionResult<bool>> UploadFileAsync(Stream input, string path)
        {
            ActionResult<FtpClient> connectResult = ConnectClient();
            if (!connectResult) return connectResult.CopyTo<bool>();

            FtpClient client = connectResult;

            try
            {
                // An existing remote file at path is overwritten, and no progress reporter is
                // passed.
                await client.UploadAsync(input, path, FtpRemoteExists.Overwrite, false, null);
            }
            catch (SocketException ex)
            {
                return ActionResultHelpers.ReturnFailedMessage<bool>(false, ex.Message);
            }
            catch (FtpCommandException ex)
            {
                return ActionResultHelpers.ReturnFailedMessage<bool>(false, ex.Message);
            }

            return ActionResultHelpers.ReturnValid<bool>(true);
        }

        public void Dispose()
        {
            this.nativeClient?.Dispose();
        }
    }
}
