/*
 * Changes and resets passwords for rows in UM_User. Every password is hashed by the first imported
 * IAuthenticator whose provider is UserModule. ChangePassword works on the core passed to the
 * constructor and updates only when the stored hash matches the hashed old password. ResetPassword
 * looks up a connection string for the requested server in the WebApi database and opens a
 * separate core on it. It then sets a random ten-letter password for the user matching the login
 * name and mails that plain password through the ForgotPassword template read from the same
 * database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Lordenix;
using ElriDex.Models;
using ElriDex.UserModule.Authentication;
using ElriDex.UserModule.Enums;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Structs;

namespace BudgetModule.BLL.Services
{
    public class PasswordResetService
    {
        [ImportMany(typeof(IAuthenticator))]
        private IEnumerable<IAuthenticator> authenticators;
        private readonly LordenixCore Core;
        private readonly MailService mailService;
        /// <summary>
        /// A cryptographic generator that feeds NextDouble, so reset passwords are not drawn from
        /// System.Random.
        /// </summary>
        private readonly RandomNumberGenerator random;

        public PasswordResetService(LordenixCore core)
        {
            CompositionHelper.MefCompose(this);
            mailService = new MailService();
            random = RandomNumberGenerator.Create();
            Core = core;
        }
        public ActionResult<bool> ChangePassword(long userId, ChangePasswordModel model)
        {
            string hashedNewPassword = EncryptPassword(model.newPassword);
            string hashedOldPassword = EncryptPassword(model.oldPassword);
            // The match relies on EncryptPassword giving the same hash for the same text every
            // time, because the hashes are compared in SQL.
            int count = Core.Database.RunScalar<int>(@"
SELECT COALESCE((SELECT COUNT(*) FROM UM_User WHERE ID = @userId AND Password = @oldPassword), 0)", new Dictionary<string, object>() { { "@userId", userId }, { "@oldPassword", hashedOldPassword } });
            if (count == 0)
            {
                return ElriDex.Helpers.ActionResultHelpers.ReturnFailedMessage(false, "Old password is incorrect");
            }

            Core.Database.Run(@"
UPDATE UM_User
SET Password = @password
WHERE ID = @userId", new Dictionary<string, object>() { { "@userId", userId }, { "@password", hashedNewPassword } });

            return ElriDex.Helpers.ActionResultHelpers.ReturnValid(true);
        }

        public void ResetPassword(LoginModel model)
        {
            string appName = WebApiCore.GetInstance().ApplicationName;
            string connectionString = ConfigurationManager.ConnectionStrings["WebApi"].ConnectionString;
            // This temporary core only reads the server table. The reset itself runs on the core
            // built from the loaded connection string.
            var tempInstance = BuildCore(connectionString, appName);
            
            string loadedConnectionString = tempInstance.Database.RunScalar<string>("select ConnectionString from _as_DORDERA_ServerInfo WHERE ID = @serverId", new Dictionary<string, object>() { { "@serverId", model.ServerInfoId } });

            // An unknown server ID or an empty connection string ends the call silently, with
            // nothing returned to the caller.
            if(loadedConnectionString != null && loadedConnectionString != "")
            {
                LordenixCore instance = BuildCore(loadedConnectionString, appName);

                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(loadedConnectionString);
                instance.Database = new SQLDatabaseObjectParallel(instance, builder.InitialCatalog, builder.ConnectionString);

                string password = GetRandomString(10);
                string hashedPassword = EncryptPassword(password);

                // COALESCE turns "no matching user" into 0, which the check below treats as
                // nothing to reset.
                long userId = instance.Database.RunScalar<long>(@"
SELECT COALESCE(
	(SELECT ID 
	FROM UM_User
	WHERE Email = @loginName
	OR Username = @loginName)
, 0)", new Dictionary<string, object>() { { "@loginName", model.LoginName } });
                if(userId != 0)
                {
                    instance.Database.Run(@"
UPDATE UM_User
SET Password = @password
WHERE ID = @id", new Dictionary<string, object>() { { "@password", hashedPassword }, { "@id", userId } });

                    // The row is read back after the update so the mail goes to the stored email
                    // and username.
                    var tableResult = instance.Database.FillTable(@"SELECT * FROM UM_User WHERE ID = @id", new Dictionary<string, object>() { { "@id", userId } });
                    if (tableResult.Rows.Count > 0)
                    {
                        string email = tableResult.Rows[0].FieldOrDefault<string>("Email");
                        string username = tableResult.Rows[0].FieldOrDefault<string>("Username");
                        // The plain password fills the {password} placeholder. Passing instance
                        // makes the template come from the database that was just updated.
                        mailService.SendEmailByEmail(EmailType.ForgotPassword, username, email, true, new Dictionary<string, string>() { { "{password}", password } }, instance);
                    }
                }
            }
        }

        private LordenixCore BuildCore(string connectionString, string appName)
        {
            LordenixCore temp = new LordenixCore(appName);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            temp.Database = new SQLDatabaseObjectParallel(temp, builder.InitialCatalog, builder.ConnectionString);
            return temp;
        }

        private double NextDouble()
        {
            byte[] bytes = new byte[8];
            random.GetBytes(bytes);
            // Keeps the top 53 bits of a random 64-bit value and divides by 2^53, giving a double
            // in [0, 1). The largest possible result is (2^53 − 1) / 2^53, just below 1.
            return (BitConverter.ToUInt64(bytes, 0) >> 11) / (double)(1UL << 53);
        }

        private string GetRandomString(int size)
        {
            var stringBuilder = new StringBuilder();
            char ch;
            for (int i = 0; i < size; i++)
            {
                int temp;
                // Convert.ToInt32 rounds to the nearest integer with ties to even. Draws above 0.5
                // therefore pick uppercase, and all others, including exactly 0.5, pick lowercase.
                if (Convert.ToInt32(NextDouble()) == 1)
                {
                    // Floor(26 × x + 65) lies in 65–90, the ASCII codes of A–Z; for x = 0.5 it
                    // gives 78, which is 'N'. The lowercase branch shifts the same range to
                    // 97–122, which is a–z.
                    temp = Convert.ToInt32(Math.Floor(26 * NextDouble() + 65));
                }
                else
                {
                    temp = Convert.ToInt32(Math.Floor(26 * NextDouble() + 97));
                }

                ch = Convert.ToChar(temp);
                stringBuilder.Append(ch);
            }
            return stringBuilder.ToString();
        }
        public string EncryptPassword(string password)
        {
            // If no authenticator has the UserModule provider, FirstOrDefault returns null and
            // this call throws a NullReferenceException.
            return authenticators.FirstOrDefault(a => a.AuthenticationProvider == AuthenticationProvider.UserModule).EncryptPassword(password);
        }
    }
}
