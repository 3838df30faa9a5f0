/*
 * Tests how Utils stores license packets. A packet is turned into a string, encrypted, decrypted
 * and read back with JsonConvert, and all its fields must survive. Altered or foreign stored text
 * is refused with ArgumentException, and a blank answer gives a packet with empty collections.
 */
using System;
using System.Collections.Generic;
using LicenseV2Models.Enums;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.LicenseV2Models
{
    public class PacketStorageTests
    {
        [Fact]
        public void StoredLicenseDataComesBackWhole()
        {
            var packet = new Packet
            {
                CustomerCode = "CUST",
                EndDate = new DateTime(2030, 1, 31),
                Response = Response.ContractExpired | Response.DeviceBlocked,
                Modules = new Dictionary<string, string> { { "M1", "Budget" } },
                DatabaseInformations = new[] { new DatabaseInformation { Server = "srv", Name = "db" } }
            };

            // The text that GetStringFromPacket produces must be readable by JsonConvert as a
            // Packet after the round trip.
            var stored = Utils.Encrypt(Utils.GetStringFromPacket(packet));
            var back = JsonConvert.DeserializeObject<Packet>(Utils.Decrypt(stored));

            // The stored form must differ from the plain packet text.
            Assert.NotEqual(Utils.GetStringFromPacket(packet), stored);
            Assert.Equal("CUST", back.CustomerCode);
            Assert.Equal(packet.EndDate, back.EndDate);
            // The combined flags come back as the same combination.
            Assert.Equal(Response.ContractExpired | Response.DeviceBlocked, back.Response);
            Assert.Equal("Budget", back.Modules["M1"]);
            Assert.Equal("db", Assert.Single(back.DatabaseInformations).Name);
        }

        [Fact]
        public void TamperedLicenseDataIsRefused()
        {
            var stored = Utils.Encrypt("{\"CustomerCode\":\"CUST\"}");
            // The text keeps its length, but its last eight characters are replaced.
            var tampered = stored.Substring(0, stored.Length - 8) + "AAAAAAA=";

            Assert.Throws<ArgumentException>(() => Utils.Decrypt(tampered));
            // Text that Encrypt never produced is refused with the same exception type.
            Assert.Throws<ArgumentException>(() => Utils.Decrypt("License was tampered with, so its deleted"));
        }

        [Fact]
        public void AnEmptyAnswerGivesAnEmptyPacket()
        {
            // The answer is only whitespace.
            var packet = Utils.GetPacketFromString("  ");

            Assert.Equal(Response.None, packet.Response);
            // Assert.Empty fails on null, so Modules and DatabaseInformations must be empty
            // collections, not null.
            Assert.Empty(packet.Modules);
            Assert.Empty(packet.DatabaseInformations);
        }
    }
}
