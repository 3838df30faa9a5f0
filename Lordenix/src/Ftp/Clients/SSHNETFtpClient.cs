/*
 * Wraps an SSH.NET SftpClient behind IFtpClient for one configured server. The constructor
 * decrypts the stored password and builds a single native client from the server's host URI. Every
 * operation first calls ConnectClient, which connects only when not already connected and turns
 * known connection errors into failed ActionResult values. The operations then reuse that
 * connection and map library exceptions to failed results with readable messages. None of them
 * closes the connection; only Dispose releases the client.
 */
using Lordenix.Ftp.Clients;
using Lordenix.Ftp.Models;
using Lordenix.Helpers.Extentions;
using Lordenix.Helpers.Passwords;
using Lordenix.Models;
using NLog;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Uri = System.Uri;

namespace Lordenix.Ftp.Clients
{
    public class SSHNETFtpClient : IFtpClient
    {
        /// <summary>
        /// One client instance is created per wrapper and shared by all calls, so its connection
        /// and working directory persist between operations.
        /// </summary>
        private readonly SftpClient nativeClient;
        /// <summary>
        /// Kept for DefaultPath, which TestConnection changes into and which several failure
        /// messages quote.
        /// </summary>
        private readonly FtpServer ftpServer;

        public SSHNETFtpClient(FtpServer ftpServer)
        {
            this.ftpServer = ftpServer;
            var password = LordenixPasswordHelper.DecryptStringAES(ftpServer.Password, "", "");
            // Host must be an absolute URI with a scheme; a bare host name makes the Uri
            // constructor throw UriFormatException before any client is created.
            var myUri = new Uri(ftpServer.Host);
            if (myUri.IsDefaultPort && myUri.Port <= 0)
            {
                this.nativeClient = new SftpClient(myUri.Host,22, ftpServer.Username, password);
            }
            else
            {
                this.nativeClient = new SftpClient(myUri.Host, myUri.Port, ftpServer.Username, password);
            }
        }

        /// <summary>
        /// An already connected client is returned as valid without any network call. Each caught
        /// exception yields a failed result with null data and a message naming the likely cause.
        /// Exceptions of any other type are not caught and reach the caller.
        /// </summary>
        private ActionResult<SftpClient> ConnectClient()
        {
            if (!this.nativeClient.IsConnected)
            {
                try
                {
                    this.nativeClient.Connect();
                }
                catch (ObjectDisposedException disposed)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Trying to connect after client was disposed", disposed);
                }
                catch (System.InvalidOperationException alreadyConnected)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Client already connected", alreadyConnected);
                }
                catch(System.Net.Sockets.SocketException socket)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Could not connect to the server, please check hostname", socket);
                }
                catch(Renci.SshNet.Common.SshConnectionException connectionException)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Could not establish ssh connection. Make sure this is an SFTP endpoint", connectionException);
                }
                catch(Renci.SshNet.Common.SshAuthenticationException ssh)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Authentication error, check username, password or key", ssh);
                }
                catch(Renci.SshNet.Common.ProxyException proxy)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Failed to connect to the proxy", proxy);
                }
                catch(Renci.SshNet.Common.SshOperationTimeoutException timeout)
                {
                    return ActionResultHelpers.ReturnFailedMessage<SftpClient>(null, "Connection to the server timed out", timeout);
                }
            }
            return ActionResultHelpers.ReturnValid(this.nativeClient);
        }

        public ActionResult<bool> TestConnection()
        {
            // A failed connection is passed back through CopyTo as a bool-typed result, so the
            // caller sees the connection message and no path check is attempted.
            var connectionAction = this.ConnectClient();
            if (!connectionAction)
            {
                return connectionAction.CopyTo<bool>();
            }

            // The shared native client stays usable once the check ends.
            {
                try
                {
                    // The default path is optional; without one only the connection is tested.
                    if (!string.IsNullOrWhiteSpace(this.ftpServer.DefaultPath))
                    {
                        // ChangeDirectory also sets the shared client's working directory, so
                        // later relative paths resolve from the default path.
                        connectionAction.Data.ChangeDirectory(this.ftpServer.DefaultPath);
                    }
                    return ActionResultHelpers.ReturnValid(true);
                }
                catch (Renci.SshNet.Common.SftpPermissionDeniedException permission)
                {
                    return ActionResultHelpers.ReturnFailedMessage(false, $"Connection successful, but permission denied in defaultPath: {this.ftpServer.DefaultPath}", permission);
                }
                catch (Renci.SshNet.Common.SftpPathNotFoundException pathNotFound)
                {
                    return ActionResultHelpers.ReturnFailedMessage(false, $"Connection successful, but path {this.ftpServer.DefaultPath} not found", pathNotFound);
                }
                catch (Renci.SshNet.Common.SshException ssh)
                {
                    // C# requires the handlers for the derived permission and path-not-found
                    // exceptions to stay above this one, which catches every other SshException.
                    return ActionResultHelpers.ReturnFailedMessage(false, $"SSH error: {ssh.Message}", ssh);
                }
            }
        }

        /// <summary>
        /// The body contains no await, so the listing completes on the calling thread before the
        /// task is returned. ToList runs the projection inside the try, so errors during
        /// enumeration are mapped as well.
        /// </summary>
        public async Task<ActionResult<IEnumerable<FtpFile>>> ListFilesAsync(string path)
        {
            var connectionAction = this.ConnectClient();
            if (!connectionAction)
            {
                return connectionAction.CopyTo<IEnumerable<FtpFile>>();
            }

            try
            {
                // Only regular files and directories pass the filter, so symbolic links and other
                // entry types are dropped. The "." and ".." entries that ListDirectory returns are
                // directories and are kept.
                return this.nativeClient.ListDirectory(path)
                .Where(file => file.IsRegularFile || file.IsDirectory)
                .Select(file => new FtpFile()
                {
                    FileType = file.IsDirectory ? FtpFileType.Directory : (file.IsRegularFile ? FtpFileType.File : default(FtpFileType)),
                    Name = file.Name,
                    AbsolutePath = file.FullName
                })
                .ToList()
                .ReturnValid<IEnumerable<FtpFile>>();
            }
            catch (ArgumentNullException nullPath)
            {
                return ActionResultHelpers.ReturnFailedMessage<IEnumerable<FtpFile>>(null, $"Given path was null: {path}", nullPath);
            }
            catch (Renci.SshNet.Common.SftpPermissionDeniedException permission)
            {
                return ActionResultHelpers.ReturnFailedMessage<IEnumerable<FtpFile>>(null, $"Connection successful, but permission denied in defaultPath: {this.ftpServer.DefaultPath}", permission);
            }
            catch (Renci.SshNet.Common.SshException ssh)
            {
                // A missing path has no handler of its own here; its SftpPathNotFoundException
                // derives from SshException and lands in this branch.
                return ActionResultHelpers.ReturnFailedMessage<IEnumerable<FtpFile>>(null, $"SSH error: {ssh.Message}", ssh);
            }
        }
        public async Task<ActionResult<bool>> DownloadFileAsync(System.IO.Stream output, string path)
        {
            var connectionAction = this.ConnectClient();
            if (!connectionAction)
            {
                return connectionAction.CopyTo<bool>();
            }

            try
            {
                // Writes the remote file into the caller's stream. That stream stays owned by the
                // caller, who positions or closes it afterwards.
                this.nativeClient.DownloadFile(path, output);
                return ActionResultHelpers.ReturnValid(true);
            }
            catch (ArgumentNullException nullPath)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, $"Given path was null: {path}", nullPath);
            }
            catch (Renci.SshNet.Common.SftpPermissionDeniedException permission)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, $"Connection successful, but permission denied in defaultPath: {this.ftpServer.DefaultPath}", permission);
            }
            catch (Renci.SshNet.Common.SshException ssh)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, $"SSH error: {ssh.Message}", ssh);
            }
        }
        public async Task<ActionResult<bool>> UploadFileAsync(System.IO.Stream input, string path)
        {
            var connectionAction = this.ConnectClient();
            if (!connectionAction)
            {
                return connectionAction.CopyTo<bool>();
            }

            try
            {
                // Sends the input stream's contents to the remote path; the stream remains the
                // caller's to dispose.
                this.nativeClient.UploadFile(input, path);
                return ActionResultHelpers.ReturnValid(true);
            }
            catch (ArgumentNullException nullPath)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, $"Given path was null: {path}", nullPath);
            }
            catch (Renci.SshNet.Common.SftpPermissionDeniedException permission)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, $"Connection successful, but permission denied in defaultPath: {this.ftpServer.DefaultPath}", permission);
            }
            catch (Renci.SshNet.Common.SshException ssh)
            {
                return ActionResultHelpers.ReturnFailedMessage(false, $"SSH error: {ssh.Message}", ssh);
            }
        }

        public void Dispose()
        {
            // Releases the shared native client; every later operation on this wrapper would go
            // through that same disposed instance.
            this.nativeClient?.Dispose();
        }
    }
}
