using System;
using System.Linq;


namespace Lordenix.Data.Databases.MSSQL
{
    public class SqlDatabaseConnection : IDatabaseConnection, ICloneable
    {
        #region Constructors
        public SqlDatabaseConnection()
        {
            // Defaults() runs first so every property has a value even before Init is called.
            Defaults();
        }

        public SqlDatabaseConnection(string Database, string Server)
        {
            Defaults();
            // Uses a trusted connection with empty credentials.
            Init(Database, Server, "", "", true);
        }

        public SqlDatabaseConnection(string Database, string Server, string Username, string Password)
        {
            Defaults();
            // An empty or null username makes the connection trusted. In that case the password is
            // stored but not needed.
            bool trusted = string.IsNullOrEmpty(Username) ? true : false;
            Init(Database, Server, Username, Password, trusted);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Database to connect to
        /// </summary>
        public string Database { get; set; }
        /// <summary>
        /// Server to connect to
        /// </summary>
        public string Server { get; set; }
        /// <summary>
        /// Use trusted connection (local account - no username/password needed)
        /// </summary>
        public bool Trusted { get; set; }        
        /// <summary>
        /// Username to use if not trusted
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Password to use if not trusted
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Length of time (in seconds) to wait for a connection to the server before terminating the attempt and generating an error. Value cannot be negative. The default value is 15 seconds.
        /// </summary>
        public int ConnectionTimeout { get; set; }
        /// <summary>
        /// The culture string
        /// </summary>
        public string Culture { get; set; }
        /// <summary>
        /// Instructs the server to encrypt the connection. By default set to false (do not encrypt)
        /// </summary>
        public bool Encrypt { get; set; }
        /// <summary>
        /// The minimum number of connections available in the connection pool. The default value is 0.
        /// </summary>
        public int MinimumPool { get; set; }
        /// <summary>
        /// The maximum number of connections in the pool. Default value is 100
        /// </summary>
        public int MaximumPool { get; set; }
        /// <summary>
        /// Determines if we will pool connections. Default is true (yes)
        /// </summary>
        public bool PoolConnections { get; set; }
        /// <summary>
        /// Determines if we should use replication when connecting to databases. Default is false (no)
        /// </summary>
        public bool UseReplication { get; set; }
        /// <summary>
        /// Determines if we should TrustServerCertificate flag in connection. Default is false (no)
        /// </summary>
        public bool TrustServerCertificate { get; set; }
        /// <summary>
        /// Name of the workstation connecting to SQL Server
        /// </summary>
        public string WorkStationName { get; set; } 
        #endregion
        #region Static Methods

        /// <summary>
        /// Key spellings accepted when parsing. Matching ignores case, and order sets priority.
        /// </summary>
        private static readonly string[] serverAliases = new string[] { "server", "host", "data source", "datasource", "address", "addr", "network address" };
        private static readonly string[] databaseAliases = new string[] { "database", "initial catalog" };
        private static readonly string[] usernameAliases = new string[] { "user id", "uid", "username", "user name", "user" };
        private static readonly string[] passwordAliases = new string[] { "password", "pwd" };
        private static readonly string[] trustedAliases = new string[] { "Trusted_Connection", "Integrated Security" };
        private static readonly string[] timeoutAliases = new string[] { "Connection Timeout", "Connect Timeout" };
        private static readonly string[] trustServerCertificateAliases = new string[] { "TrustServerCertificate" };

        /// <summary>
        /// Parse the connection string into a SqlDatabaseConnection
        /// </summary>
        public static SqlDatabaseConnection GetFromConnectionString(string connectionString)
        {
            // Blank or whitespace-only input is rejected before any parsing.
            if (string.IsNullOrWhiteSpace(connectionString)) { throw new ArgumentNullException("connectionString"); }

            var ret = new SqlDatabaseConnection();

            var server = GetValue(connectionString, serverAliases);
            var database = GetValue(connectionString, databaseAliases);
            var username = GetValue(connectionString, usernameAliases);
            var password = GetValue(connectionString, passwordAliases);
            // Only the text "yes" in any case counts as trusted here. "true" or other values leave
            // the flag off. A missing key gives an empty string, so ToLower never sees null.
            var trusted = GetValue(connectionString, trustedAliases).ToLower() == "yes";
            var timeout = int.TryParse(GetValue(connectionString, timeoutAliases), out int timeoutValue) ? timeoutValue : 0;
            // Only "true" or "yes" in any case enables this. GetConnectionString writes the flag
            // back as "yes".
            var trustServerCertificateText = GetValue(connectionString, trustServerCertificateAliases).ToLower();
            var trustServerCertificate = trustServerCertificateText == "true" || trustServerCertificateText == "yes";

            // Server and database are required. Everything else falls back to the values from
            // Defaults().
            if (string.IsNullOrWhiteSpace(server)) { throw new LordenixDatabaseException("No server was found in the connection string."); }
            if (string.IsNullOrWhiteSpace(database)) { throw new LordenixDatabaseException("No database was found in the connection string."); }

            ret.Server = server;
            ret.Database = database;

            // A username with no password is rejected. A password with no username is ignored, and
            // the connection is treated as trusted.
            if (!string.IsNullOrWhiteSpace(username))
            {
                if (string.IsNullOrWhiteSpace(password))
                {
                    throw new LordenixDatabaseException($"A user was found in the connection string but no password. {connectionString}");
                }

                ret.Trusted = false;
                ret.Username = username;
                ret.Password = password;
            }
            else
            {
                ret.Trusted = true;
            }

            ret.TrustServerCertificate = trustServerCertificate;

            // A missing, unparsable, zero or negative timeout leaves the default of 15 seconds
            // from Defaults().
            if (timeout > 0) { ret.ConnectionTimeout = timeout; }
            // This runs after the username branch, so an explicit "yes" forces Trusted on. Any
            // username and password read above are still kept.
            if (trusted) { ret.Trusted = true; }

            return ret;
        }
        /// <summary>
        /// Returns the value of the first alias found, or an empty string if none is present. It
        /// never returns null.
        /// </summary>
        private static string GetValue(string connectionString, params string[] keyAliases)
        {
            // Splits the string into key/value pairs. Keys are compared ignoring case, so "SERVER"
            // and "server" match. If the same key appears twice, even in different case,
            // ToDictionary throws an ArgumentException.
            var kvps = connectionString
                .Split(new char[] { ';' }) // split each key/value pair
                .Where(kvp => !string.IsNullOrWhiteSpace(kvp)) // ensure valid
                .Where(kvp => kvp.Contains('=')) // ensure valid
                .Select(kvp => kvp.Split(new char[] { '=' }, 2)) // split key from value
                .Where(kvp => kvp.Length == 2) // ensure valid
                .ToDictionary( // build a dictionary
                    kvp => kvp[0].Trim(), // key
                    kvp => kvp[1].Trim(), // value
                    StringComparer.InvariantCultureIgnoreCase); // case insensitive because .NET = server and SMSS = Server and the dictionary is case sensitive

            // Check each alias for the value - return if we get a hit
            foreach (var alias in keyAliases)
            {
                // Aliases are tried in array order, so the first listed alias present wins. For
                // example, "server" is taken over "data source" when both are given.
                if (kvps.TryGetValue(alias, out string ret)) { return ret; }
            }

            // no value found
            return string.Empty;
        }
        #endregion
        #region Instance Methods
        /// <summary>
        /// Builds the full connection string from the current properties, using "yes"/"no" for
        /// every boolean setting.
        /// </summary>
        public string GetConnectionString()
        {
            var ret = string.Empty;

            // Values are inserted as-is without quoting, so a value containing ';' or '=' changes
            // how the string is read back.
            ret += string.Format("Server={0};Database={1};", Server, Database); 
            // The format indexes are out of argument order: {2} is Trusted, {0} is Username and
            // {1} is Password. User ID and Password are always written, even when empty.
            ret += string.Format("Trusted_Connection={2};User ID={0};Password={1};", Username, Password, Trusted ? "yes" : "no");
            ret += string.Format("Connection Timeout={0};", ConnectionTimeout);

            // Language and Workstation ID are written only when set. All the other keys are always
            // present.
            if (!string.IsNullOrEmpty(Culture))
            {
                ret += string.Format("Language={0};", Culture);
            }

            ret += string.Format("Encrypt={0};", Encrypt ? "yes" : "no");
            ret += string.Format("Min Pool Size={0};Max Pool Size={1};Pooling={2};", MinimumPool, MaximumPool, PoolConnections ? "yes" : "no");
            ret += string.Format("Replication={0};", UseReplication ? "yes" : "no");
            ret += string.Format("TrustServerCertificate={0};", TrustServerCertificate ? "yes" : "no");

            if (!string.IsNullOrEmpty(WorkStationName))
            {
                ret += string.Format("Workstation ID={0};", WorkStationName);
            }
            
            return ret;
        }

        /// <summary>
        /// Collects every problem found instead of stopping at the first one.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult ret = new ValidationResult(true);

            if (string.IsNullOrEmpty(Database)) { ret.Errors.Add("Connection format has no database specified."); }
            if (string.IsNullOrEmpty(Server)) { ret.Errors.Add("Connection format has no server specified."); }

            // Username and password are only required when the connection is not trusted.
            if (!Trusted)
            {
                if (string.IsNullOrEmpty(Username)) { ret.Errors.Add("Connection is not trusted and has no username specified."); }
                if (string.IsNullOrEmpty(Password)) { ret.Errors.Add("Connection is trusted and has no password specified."); }
            }

            // For example, MinimumPool 10 with MaximumPool 5 is reported here. Equal values pass.
            if (MinimumPool > MaximumPool) { ret.Errors.Add(string.Format("Connection as a minimum pool({0}) larger then the maximum pool({1}).", MinimumPool, MaximumPool)); }
            // When any error was found, the generated connection string, with the password masked,
            // is added as the last entry of the error list.
            if (ret.Errors.Count > 0)
            {
                var masked = (SqlDatabaseConnection)Clone();
                if (!string.IsNullOrEmpty(masked.Password)) { masked.Password = "****"; }
                ret.Errors.Add(masked.GetConnectionString());
            }

            return ret;
        }

        /// <summary>
        /// Makes a field-by-field copy. Because strings are immutable, changing the copy's
        /// properties does not affect the original.
        /// </summary>
        public object Clone()
        {
            SqlDatabaseConnection ret = new SqlDatabaseConnection()
            {
                Database = Database,
                ConnectionTimeout = ConnectionTimeout,
                Culture = Culture,
                Encrypt = Encrypt,
                MaximumPool = MaximumPool,
                MinimumPool = MinimumPool,
                Password = Password,
                PoolConnections = PoolConnections,
                Server = Server,
                TrustServerCertificate = TrustServerCertificate,
                Trusted = Trusted,
                UseReplication = UseReplication,
                Username = Username,
                WorkStationName = WorkStationName
            };

            return ret;
        }
        #endregion
        #region Init Methods
        /// <summary>
        /// Database and server must be non-empty or an ArgumentException is thrown. All five values
        /// are then assigned together.
        /// </summary>
        private void Init(string database, string server, string username, string password, bool trusted)
        {
            if (string.IsNullOrEmpty(database)) { throw new ArgumentException("No database was entered.", "database"); }
            if (string.IsNullOrEmpty(server)) { throw new ArgumentException("No server was entered.", "server"); }

            if (!Trusted) // if trusted then we don't want the username/password
            {
                if (string.IsNullOrEmpty(username)) { throw new ArgumentException("No username was entered.", "username"); }
                if (string.IsNullOrEmpty(password)) { throw new ArgumentException("No password was entered.", "password"); }
            }

            Database = database;
            Server = server;
            Trusted = trusted;
            Username = username;
            Password = password;
        }

        /// <summary>
        /// Gives the starting values: trusted, 15-second timeout, pool sizes 0 to 100 with pooling
        /// on, and empty strings instead of null.
        /// </summary>
        private void Defaults()
        {
            Database = "";
            Server = "";
            Trusted = true;
            Username = "";
            Password = "";
            ConnectionTimeout = 15;
            Culture = "";
            Encrypt = false;
            MinimumPool = 0;
            MaximumPool = 100;
            PoolConnections = true;
            UseReplication = false;
            TrustServerCertificate = false;
            WorkStationName = "";
        }
        #endregion
    }
}
