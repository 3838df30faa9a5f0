/*
 * Stores a named SQL Server login (server, database, user, password) as a data-aware object and
 * can open a database object from it. The password is kept only as encrypted text: PassWord
 * encrypts on write and decrypts on read, with both steps keyed from a salt read from app
 * settings. Database builds a connection from these fields the first time a saved record asks for
 * it, then caches it. Static lookups fetch the first record matching a database name or a code.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using s = System.Data.SqlClient;
using Lordenix.Data.Databases;
using Lordenix.Data.Databases.MSSQL;

namespace Lordenix.Report
{
    public class DatareaderLogins : DataAwareObject.DataAwareObject
    {
        /// <summary>
        /// Zero means unset; SettableId then falls back to ID.
        /// </summary>
        private long settableId=0;
        /// <summary>
        /// Key size in bits; 256 / 8 gives the 32 key bytes drawn from PasswordDeriveBytes.
        /// </summary>
        private const int keysize = 256;

        #region Constructors

        public DatareaderLogins()
            : base(ModelCoreProviderHelper.CoreFetcher())
        {

        }

        public DatareaderLogins(LordenixCore core)
            : base(core)
        {

        }

        #endregion Constructors

        [DataAwareObject.IgnoreProperty]
        public long SettableId
        {
            get
            {
                // Example: with settableId 0 and ID 42, the getter returns 42 and caches it, so
                // later changes to ID no longer show here.
                if (settableId.Equals(0))
                {
                    settableId = this.ID;
                }
                return settableId;
            }
            set
            {
                settableId = value;
            }
        }
        [Required]
        [SizeConstraint(255)]
        public string Name { get; set; }
        
        [SizeConstraint(36)]
        public string UniqueGuid { get; set; } = Convert.ToString(Guid.NewGuid());
        

        [Required]
        [SizeConstraint(255)]
        public string DatabaseName { get; set; }

        [Required]
        [SizeConstraint(255)]
        public string ServerName { get; set; }

        [Required]
        [SizeConstraint(255)]
        public string UserName { get; set; }

        public long  RemoteAPI{ get; set; }

        [JsonIgnore]
        public string EncryptedPassword { get; set; }
        
        [DataAwareObject.IgnoreProperty]
        [JsonIgnore]
        public string PassWord
        {
            get
            {
                // Throws when EncryptedPassword is null or empty, because DecryptPassword rejects
                // that.
                return DecryptPassword(this.EncryptedPassword);
            }
            set
            {
                //Don't overwrite if no value presented
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // A blank value keeps the current ciphertext, so the password can't be cleared
                    // through this setter.
                    this.EncryptedPassword = EncryptPassword(value);
                }
            }
        }

        public bool IntegratedSecurity { get; set; }

        [DataAwareObject.SizeConstraint(16)]
        public string Code { get; set; }
        
        public Guid Key { get; set; }

        [DataAwareObject.IgnoreProperty]
        [JsonIgnore]
        private string Salt
        {
            get
            {
                // Falls back to a fixed built-in value when the DatareaderLoginsSalt setting is
                // absent. Changing the salt makes passwords stored earlier fail to decrypt.
                return ConfigurationManager.AppSettings.Get("DatareaderLoginsSalt") ?? "PLACEHOLDER_SALT";
            }
        }


        private IDatabaseObject database=null;
        [DataAwareObject.IgnoreProperty]
        [JsonIgnore]
        public IDatabaseObject Database
        {
            get
            {
                // Built once, and only for a saved record (ID above zero); unsaved records get
                // null. Later edits to the connection fields don't rebuild the cached object.
                if (database == null && this.ID>0)
                {
                   
                    SqlDatabaseConnection connection = new SqlDatabaseConnection()
                    {
                        Database = this.DatabaseName,
                        Server = this.ServerName,
                        Trusted = this.IntegratedSecurity
                    };

                    // With integrated security no credentials are set, so PassWord is never read
                    // and a missing stored password causes no error.
                    if (!(connection.Trusted))
                    {
                        connection.Username = this.UserName;
                        connection.Password = this.PassWord;
                    }

                    // The database object gets a new core of its own instead of this object's
                    // core, and that core points back at the database.
                    LordenixCore core = new LordenixCore("");

                    database = new Data.Databases.MSSQL.SQLDatabaseObjectParallel(core, this.DatabaseName, connection);
                    core.Database = database;
                }
                return database;
            }
        }

        static public DatareaderLogins GetByDatabaseName(string databaseName)
        {
            // Filters on DatabaseName. The first row returned wins, and null comes back when
            // nothing matches.
            return (new DatareaderLogins().GetList<DatareaderLogins>(new Dictionary<string, object>() { { "DatabaseName", databaseName } })).FirstOrDefault();
        }
        static public DatareaderLogins GetByCode(string code)
        {
            return (new DatareaderLogins().GetList<DatareaderLogins>(new Dictionary<string, object>() { { "Code", code } })).FirstOrDefault();
        }



        #region Encryption/Decription


        private string EncryptPassword(string password)
        {
            string salt = this.Salt;
            byte[] saltBytes = System.Text.Encoding.UTF8.GetBytes(salt);
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);

            byte[] bytesEncrypted;
            // The key comes from the salt alone, and the salt's UTF-8 bytes serve as the IV. The
            // salt must therefore encode to the cipher's block size, 16 bytes by default, or
            // CreateEncryptor throws.
            var key = new PasswordDeriveBytes(salt, null).GetBytes(keysize / 8);

            var symmetricKey = new RijndaelManaged() {Mode = CipherMode.CBC};

            var encryptor = symmetricKey.CreateEncryptor(key, saltBytes);

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(passwordBytes, 0, passwordBytes.Length);
                    // FlushFinalBlock writes the padded last block; without it the ciphertext
                    // would be cut short.
                    cryptoStream.FlushFinalBlock();
                }
                bytesEncrypted = memoryStream.ToArray();
                memoryStream.Close();
            }

            return Convert.ToBase64String(bytesEncrypted);
        }

        private string DecryptPassword(string password)
        {
            string salt = this.Salt;

            if (string.IsNullOrEmpty(password))
            {
                throw new NullReferenceException("StoredPassword cannot be null");
            }
            // Decryption must rebuild the same key and IV as EncryptPassword. For a salt of plain
            // ASCII characters, these bytes equal the UTF-8 ones used when encrypting.
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
            var encryptedBytes = Convert.FromBase64String(password);
            var key = new PasswordDeriveBytes(salt, null).GetBytes(keysize / 8);

            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC };

            var decryptor = symmetricKey.CreateDecryptor(key, saltBytes);

            // Padding makes the plaintext no longer than the ciphertext, so this buffer is big
            // enough. Only decryptedBytesLength bytes are decoded.
            var decryptedBytes = new byte[encryptedBytes.Length];

            using (var memoryStream = new MemoryStream(encryptedBytes))
            {
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    var decryptedBytesLength = cryptoStream.Read(decryptedBytes, 0, decryptedBytes.Length);
                    memoryStream.Close();
                    cryptoStream.Close();
                    return Encoding.UTF8.GetString(decryptedBytes, 0, decryptedBytesLength);
                }
            }
        }

        #endregion Encryption/Decription



    }



}
