using Lordenix;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using LicenseV2ModuleApi.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LicenseV2ModuleApi.Helpers
{
    /// <summary>
    /// Builds the packet sent to the licence server from the data a user entered or from the
    /// stored session, and counts the users the licence limits.
    /// </summary>
    public class PacketHelper
    {
        /// <summary>
        /// The databases the licence covers; by default the one the core is connected to.
        /// </summary>
        public static Func<LordenixCore, IEnumerable<DatabaseInformation>> GetDatabaseInformations { get; set; } =
            core => new[] { new DatabaseHelper(core).GetDatabaseInformation() };

        public static bool IgnorePreviousDbsOnCheck { get; set; }

        /// <summary>
        /// Concurrent users; by default the user sessions that have not expired.
        /// </summary>
        public static Func<LordenixCore, int> GetNumberOfUserSessions { get; set; } =
            core => core.Database.RunScalar<int>("SELECT COUNT(*) FROM _as_UM_UserSession WHERE ValidUntil >= GETUTCDATE()");

        private readonly LordenixCore _core;

        public PacketHelper(LordenixCore core)
        {
            _core = core;
        }

        /// <summary>
        /// Total users of the program (the UM_User table).
        /// </summary>
        public int GetNumberOfUsers()
        {
            return _core.Database.RunScalar<int>("SELECT COUNT(*) FROM UM_User");
        }

        /// <summary>
        /// A packet for activating with the data a user entered. The customer and proxy passwords
        /// travel encrypted, as the stored session keeps them.
        /// </summary>
        public Packet LoadFrom(IValidationData activationData, LordenixCore localCore = null)
        {
            var packet = LoadDefaults(localCore);
            packet.CustomerCode = activationData.CustomerCode;
            packet.CustomerPassword = Utils.Encrypt(activationData.CustomerPassword ?? "");
            packet.LocationCode = activationData.LocationCode;
            packet.FrontendVersion = activationData.FrontendVersion;
            packet.ProxyIp = activationData.ProxyIp;
            packet.ProxyPort = activationData.ProxyPort;
            packet.ProxyUsername = activationData.ProxyUsername;
            packet.ProxyPassword = activationData.ProxyPassword == null ? null : Utils.Encrypt(activationData.ProxyPassword);
            packet.UsesProxy = !string.IsNullOrWhiteSpace(packet.ProxyIp);
            return packet;
        }

        /// <summary>
        /// A packet for checking the stored licence; data the user entered again replaces the
        /// stored customer, location and proxy, a given frontend version the stored one.
        /// </summary>
        public Packet LoadFrom(LicenseWebSession session, IValidationData validationData = null, string frontendVersion = null, LordenixCore localCore = null)
        {
            Packet packet;
            if (validationData != null)
                packet = LoadFrom(validationData, localCore);
            else
            {
                packet = LoadDefaults(localCore);
                packet.CustomerCode = session.CustomerCode;
                packet.CustomerPassword = Utils.Decrypt(session.CustomerPassword);
                packet.LocationCode = session.LocationCode;
                packet.FrontendVersion = session.FrontendVersion;
                packet.ProxyIp = session.ProxyIp;
                packet.ProxyPort = session.ProxyPort;
                packet.ProxyUsername = session.ProxyUsername;
                packet.ProxyPassword = session.ProxyPassword;
                packet.UsesProxy = !string.IsNullOrWhiteSpace(packet.ProxyIp);
            }

            packet.LicenseCode = session.LicenseCode;
            if (frontendVersion != null)
                packet.FrontendVersion = frontendVersion;
            return packet;
        }

        /// <summary>
        /// Product, versions, machine, databases and user counts, plus every property a module
        /// added to PropertyHelper.Properties.
        /// </summary>
        private Packet LoadDefaults(LordenixCore localCore)
        {
            var core = localCore ?? _core;
            return new Packet
            {
                ProductCode = PropertyHelper.Properties[PropertyHelper.ProductCode] as string,
                ProductName = PropertyHelper.Properties[PropertyHelper.ProductName] as string,
                GeneralVersion = PropertyHelper.Properties[PropertyHelper.AppVersion] as string,
                DatabaseVersion = new LicenseHelper(_core).GetDatabaseVersion(localCore),
                HardwareCode = LicenseHelper.GetHardwareCode(),
                ComputerName = Environment.MachineName,
                LocalDateTime = DateTime.Now,
                DatabaseInformations = GetDatabaseInformations(core),
                IgnorePreviousDatabaseInformation = IgnorePreviousDbsOnCheck,
                NumberOfUsers = GetNumberOfUsers(),
                NumberOfConcurrentUsers = GetNumberOfUserSessions(_core),
                AdditionalFields = JsonConvert.SerializeObject(PropertyHelper.Properties)
            };
        }
    }
}
