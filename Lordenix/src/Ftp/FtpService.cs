/*
 * Stores FTP server records and builds connection clients for them. For an existing ID, Save and
 * SaveAsync first load the stored record, keep its IsLocked flag, and keep its encrypted password
 * when none is sent; otherwise they encrypt the sent password before the base save. Delete and
 * DeleteAsync query the lock flag first and refuse locked servers. BuildFtpClient picks the client
 * type from the Host scheme, and TestConnection uses and then disposes such a client.
 */
using Lordenix.Dependency;
using Lordenix.Ftp.Clients;
using Lordenix.Helpers;
using Lordenix.Helpers.Passwords;
using Lordenix.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lordenix.Ftp
{
    public class FtpService : BaseService<FtpServer>, ITransientDependency
    {
        public FtpService(LordenixCore core) : base(core)
        {
        }

        public override async Task<ActionResult<FtpServer>> SaveAsync(FtpServer data)
        {
            FtpServer current = null;
            // The stored copy is needed below to restore both IsLocked and the unchanged password.
            // A failed lookup ends the save with that failure.
            if (data.ID > 0)
            {
                ActionResult<FtpServer> oldFtpServerResult = await GetAsync(data.ID);
                if (!oldFtpServerResult)
                {
                    return oldFtpServerResult;
                }

                current = oldFtpServerResult.Data;
            }

            // On IsLocked property doesn't come from controller, it only comes from internal referencies
            if (data.ID > 0)
            {
                data.IsLocked = current.IsLocked;
            }

            // The password is only sent when it changes, otherwise it's null/empty
            if (data.ID > 0 && string.IsNullOrWhiteSpace(data.Password))
            {
                data.Password = current.Password;
            }
            else
            {
                // Reached for every new record (ID 0 or less) and for an existing one with a
                // non-blank password. Only plaintext comes here, since the stored value kept above
                // is already encrypted.
                data.Password = data.Password.EncryptStringAES();
            }

            return await base.SaveAsync(data);
        }

        public override ActionResult<FtpServer> Save(FtpServer data)
        {
            // Same steps as SaveAsync, using the blocking Get and base Save.
            FtpServer current = null;
            if (data.ID > 0)
            {
                ActionResult<FtpServer> oldFtpServerResult = Get(data.ID);
                if (!oldFtpServerResult)
                {
                    return oldFtpServerResult;
                }

                current = oldFtpServerResult.Data;
            }

            // On IsLocked property doesn't come from controller, it only comes from internal referencies
            if (data.ID > 0)
            {
                data.IsLocked = current.IsLocked;
            }

            // The password is only sent when it changes, otherwise it's null/empty
            if (data.ID > 0 && string.IsNullOrWhiteSpace(data.Password))
            {
                data.Password = current.Password;
            }
            else
            {
                data.Password = data.Password.EncryptStringAES();
            }

            return base.Save(data);
        }

        public override async Task<ActionResult<FtpServer>> DeleteAsync(FtpServer data)
        {
            ActionResult<bool> isLockedResult = await IsLockedAsync(data.ID);
            // A failed lock query is returned as a failure before any delete is attempted.
            if (!isLockedResult.Valid) return isLockedResult.CopyTo<FtpServer>();

            if (isLockedResult.Data)
            {
                return ActionResultHelpers.ReturnFailedMessage<FtpServer>(null, $"The server '{data.Name}' cannot be removed because it's locked.");
            }

            return await base.DeleteAsync(data);
        }

        public override ActionResult<FtpServer> Delete(FtpServer data)
        {
            ActionResult<bool> isLockedResult = IsLocked(data.ID);
            if (!isLockedResult.Valid) return isLockedResult.CopyTo<FtpServer>();

            if (isLockedResult.Data)
            {
                return ActionResultHelpers.ReturnFailedMessage<FtpServer>(null, $"The server '{data.Name}' cannot be removed because it's locked.");
            }

            return base.Delete(data);
        }

        public async Task<ActionResult<bool>> IsLockedAsync(long ftpServerId)
        {
            // COALESCE makes a NULL IsLocked count as locked, and only a result of 1 counts as
            // locked. GetNew() is built just to read the table name.
            var select = await Core.Database.RunScalarAsync<long>($"SELECT COALESCE(IsLocked, 1) FROM {GetNew().Data.TableName} WHERE id = @ftpServerId", new Dictionary<string, object>()
            {
                { "@ftpServerId", ftpServerId }
            });

            return ActionResultHelpers.ReturnValid<bool>(select == 1);
        }

        public ActionResult<bool> IsLocked(long ftpServerId)
        {
            var select = Core.Database.RunScalar<long>($"SELECT COALESCE(IsLocked, 1) FROM {GetNew().Data.TableName} WHERE id = @ftpServerId", new Dictionary<string, object>()
            {
                { "@ftpServerId", ftpServerId }
            });

            return ActionResultHelpers.ReturnValid<bool>(select == 1);
        }

        public ActionResult<bool> TestConnection(FtpServer ftpServer)
        {
            // The client built for the check is released once the check ends.
            using (var ftpClient = BuildFtpClient(ftpServer))
            {
                return ftpClient.TestConnection();
            }
        }

        public IFtpClient BuildFtpClient(FtpServer server)
        {
            if (server.Host != null && server.Host.StartsWith("sftp://", System.StringComparison.CurrentCultureIgnoreCase))
            {
                return new SSHNETFtpClient(server);
            }

            return new FluentFTPClient(server);
        }
    }
}
