using LicenseV2Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicenseV2Models.Models
{
    /// <summary>
    /// Request and response payload converted to and from JSON by Utils. The same type carries
    /// client input and server results such as Response and the registration counts.
    /// </summary>
    [Serializable]
    public class Packet : IPacket
    {
        #region License

        /// <summary>
        /// License data echoed back to the client. EnumHelper falls back to these fields when no
        /// Contract is passed.
        /// </summary>
        public string LicenseCode { get; set; }
        /// <summary>
        /// StartDate and EndDate are printed in the not-started and expired messages when contract
        /// is null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Fallback limit printed for MaxCheckDaysError when contract is null.
        /// </summary>
        public int MaxCheckDays { get; set; }
        public DateTime LastCheckDate { get; set; }

        #endregion License

        #region Customer

        /// <summary>
        /// A unique ID for identifying the customer.
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// The customer's password for activating a new license.
        /// </summary>
        public string CustomerPassword { get; set; }

        #endregion Customer

        #region Location

        /// <summary>
        /// A unique ID of the location.
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// Shows whether IP of the client computer has to be checked against the contract's IP.
        /// </summary>
        public bool LimitByIp { get; set; }

        /// <summary>
        /// The IP address of the network for checking <see cref="LimitByIp"/>.
        /// </summary>
        public string LocationIp { get; set; }

        #endregion Location

        #region Product

        /// <summary>
        /// The name of the product's module.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// A unique ID for identifying the correct product code with its code. Be sure that this one is fully unique in your product, more than 10 characters are recommended.
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Defines the modules that the contract should contain.
        /// </summary>
        public IDictionary<string, string> Modules { get; set; }

        /// <summary>
        /// Unlike Modules, AllModules is not initialized here, so it stays null unless it is set.
        /// </summary>
        public IDictionary<string, string> AllModules { get; set; }

        /// <summary>
        /// The version of the frontend software. FOr example 1.0.0.1
        /// </summary>
        public string FrontendVersion { get; set; }

        /// <summary>
        /// The version of the database. For example 3.3.0.0.
        /// </summary>
        public string DatabaseVersion { get; set; }

        /// <summary>
        /// The general version of the product.
        /// </summary>
        public string GeneralVersion { get; set; }

        #endregion Product

        #region Device

        /// <summary>
        /// The hardware code of the client machine.
        /// </summary>
        public string HardwareCode { get; set; }

        /// <summary>
        /// The name of the client machine.
        /// </summary>
        public string ComputerName { get; set; }

        #endregion Device

        #region Time

        /// <summary>
        /// The local time of the client machine.
        /// </summary>
        public DateTime LocalDateTime { get; set; }

        #endregion Time

        #region Response

        /// <summary>
        /// The registration date of the license.
        /// </summary>
        public DateTime RegistrationDate { get; set; }

        /// <summary>
        /// The error code for the check call.
        /// </summary>
        public Response Response { get; set; }

        /// <summary>
        /// The error code for the check call converted into string.
        /// </summary>
        public string ResponsePhrase { get; set; }

        /// <summary>
        /// Null or string with more detailed available informations.
        /// </summary>
        public string AdditionalFields { get; set; }

        #endregion Response

        #region Activation

        /// <summary>
        /// Shows whether the license is activated from a file.
        /// </summary>
        public bool ActivateFromFile { get; set; }

        /// <summary>
        /// Shows whether the license is checked from a file.
        /// </summary>
        public bool CheckFromFile { get; set; }

        public bool PeriodicalCheck { get; set; }

        #endregion Activation

        #region Proxy

        /// <summary>
        /// Shows whether the license uses a proxy server.
        /// </summary>
        public bool UsesProxy { get; set; }

        /// <summary>
        /// The proxy's IP.
        /// </summary>
        public string ProxyIp { get; set; }

        /// <summary>
        /// The proxy's port.
        /// </summary>
        public int ProxyPort { get; set; }

        /// <summary>
        /// The proxy's username.
        /// </summary>
        public string ProxyUsername { get; set; }

        /// <summary>
        /// The proxy's password.
        /// </summary>
        public string ProxyPassword { get; set; }

        #endregion Proxy

        #region Limitations

        /// <summary>
        /// The current number of total users.
        /// </summary>
        public int NumberOfUsers { get; set; }

        /// <summary>
        /// The maximum allowed amount of total users.
        /// </summary>
        public int MaxUsers { get; set; }

        /// <summary>
        /// The current amount of concurrent users.
        /// </summary>
        public int NumberOfConcurrentUsers { get; set; }

        /// <summary>
        /// The maximum allowed amount of concurrent users.
        /// </summary>
        public int MaxConcurrentUsers { get; set; }

        /// <summary>
        /// The current amount of licenses with the contract.
        /// </summary>
        public int NumberOfRegistrations { get; set; }

        /// <summary>
        /// The current amount of databases.
        /// </summary>
        public int NumberOfDatabaseses { get; set; }

        /// <summary>
        /// The maximum allowed amount of databases.
        /// </summary>
        public int MaxDatabaseses { get; set; }

        /// <summary>
        /// A list of database informations.
        /// </summary>
        public IEnumerable<DatabaseInformation> DatabaseInformations { get; set; }

        /// <summary>
        /// Sets whether the license server should ignore the <see cref="MaxDatabaseses"/> and add the <see cref="DatabaseInformations"/> to total databases.
        /// </summary>
        public bool IgnorePreviousDatabaseInformation { get; set; }

        #endregion Limitations

        /// <summary>
        /// A new instance always has non-null Modules and DatabaseInformations. A JSON payload with
        /// explicit nulls can still replace them on deserialization.
        /// </summary>
        public Packet()
        {
            Modules = new Dictionary<string, string>();
            // An empty sequence instead of null, so callers can enumerate it without a null check.
            DatabaseInformations = Enumerable.Empty<DatabaseInformation>();
        }
    }
}
