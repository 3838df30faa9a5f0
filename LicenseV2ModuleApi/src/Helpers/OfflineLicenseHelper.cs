using Lordenix;
using LicenseV2Models.Enums;
using LicenseV2Models.Exceptions;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using LicenseV2ModuleApi.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LicenseV2ModuleApi.Helpers
{
    /// <summary>
    /// Activation without a connection: the request file holds the activation packet in the form
    /// it is posted online; the licence file the licence server gives back holds its answer in the
    /// form it answers online, and is stored like an online activation.
    /// </summary>
    public class OfflineLicenseHelper
    {
        private readonly LordenixCore _core;

        public OfflineLicenseHelper(LordenixCore core)
        {
            _core = core;
        }

        public string GetOfflineRequestFile(ValidationData activationData, LordenixCore core)
        {
            if (activationData == null)
                throw new EmptyActivationDataException();

            var packet = new PacketHelper(_core).LoadFrom(activationData, core);
            packet.ActivateFromFile = true;
            return JsonConvert.SerializeObject(Utils.Encrypt(Utils.GetStringFromObject(packet)));
        }

        /// <summary>
        /// Each file must hold an Active answer; any other answer throws, as an online activation
        /// does. The answer replaces the stored session of this product on this machine.
        /// </summary>
        public bool ValidateOfflineLicense(List<Stream> files)
        {
            foreach (var file in files)
            {
                string text;
                using (var reader = new StreamReader(file))
                    text = reader.ReadToEnd();
                var resultPacket = JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(JsonConvert.DeserializeObject<string>(text)));
                if (resultPacket == null || resultPacket.Response != Response.Active)
                {
                    LicenseHelper.SetValidation(false);
                    throw new LicenseActivationFailedException("The license file was not accepted: " +
                        (string.IsNullOrWhiteSpace(resultPacket?.ResponsePhrase) ? (resultPacket?.Response ?? Response.Unknown).ToString() : resultPacket.ResponsePhrase))
                    {
                        ServerResponse = resultPacket?.Response ?? Response.Unknown
                    };
                }

                new LicenseHelper(_core).GetExistingLicenseWebSession()?.Delete();
                new LicenseWebSession(_core)
                {
                    LicenseCode = resultPacket.LicenseCode,
                    CustomerCode = resultPacket.CustomerCode,
                    CustomerPassword = Utils.Encrypt(resultPacket.CustomerPassword),
                    LocationCode = resultPacket.LocationCode,
                    ProductCode = resultPacket.ProductCode,
                    ProductName = resultPacket.ProductName,
                    ModuleCodes = string.Join(";", resultPacket.Modules.Keys),
                    ModuleNames = string.Join(";", resultPacket.Modules.Values),
                    FrontendVersion = resultPacket.FrontendVersion,
                    HardwareCode = resultPacket.HardwareCode,
                    ComputerName = resultPacket.ComputerName,
                    RawLicenseData = Utils.Encrypt(JsonConvert.SerializeObject(resultPacket)),
                    ProxyIp = resultPacket.ProxyIp,
                    ProxyPort = resultPacket.ProxyPort,
                    ProxyUsername = resultPacket.ProxyUsername,
                    ProxyPassword = resultPacket.ProxyPassword
                }.Save(false);
                LicenseHelper.SetValidation(true);
            }

            return files.Any() && LicenseHelper.IsValid;
        }
    }
}
