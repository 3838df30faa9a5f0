/*
 * Tests EnumHelper.ResponseString. Single Response values get fixed texts. Combined flags are each
 * worded, with values from the packet inserted. Invalid-data flags leave out the limit texts, and
 * offline check answers use the same wording as the server ones.
 */
using LicenseV2Models.Enums;
using LicenseV2Models.Helpers;
using LicenseV2Models.Models;
using Xunit;

namespace Program.Tests.LicenseV2Models
{
    public class LicenseResponseTests
    {
        [Theory]
        [InlineData(Response.None, "Reason unknown.")]
        [InlineData(Response.SuccessLicenseCheck, "The license check was successful.")]
        [InlineData(Response.DataCorruptError, "The data is corrupt.")]
        [InlineData(Response.NoLicenseFound, "No license can be found. Please activate license to continue.")]
        public void SingleAnswersGetTheirOwnText(Response response, string expected)
        {
            // These texts take no packet values, so an empty Packet is enough.
            Assert.Equal(expected, EnumHelper.ResponseString(response, new Packet()));
        }

        [Fact]
        public void CombinedFailuresAreAllWorded()
        {
            var packet = new Packet { NumberOfUsers = 12, MaxUsers = 10, FrontendVersion = "1.2", LocationIp = "127.0.0.1" };

            // Response is combined as flags. The checks below look for each text only and do not
            // fix their order.
            var text = EnumHelper.ResponseString(Response.UserLimitReached | Response.FrontendVersionBlocked | Response.IpInvalid | Response.DateTimeError, packet);

            // The doubled "the the" is part of the produced text and must match as written.
            Assert.Contains("total users (12) exceeds the the maximum allowed total users (10)", text);
            Assert.Contains("The frontend version 1.2 is blocked.", text);
            Assert.Contains("Your IP address (127.0.0.1)", text);
            Assert.Contains("The datetime is out of sync with the server.", text);
        }

        [Fact]
        public void InvalidDataWinsOverLimits()
        {
            var packet = new Packet { CustomerCode = "C1", MaxUsers = 10 };

            var text = EnumHelper.ResponseString(Response.CustomerCodeInvalid | Response.UserLimitReached, packet);

            // Equal rather than Contains: only the customer code line appears, ending in
            // Environment.NewLine, and the user limit text is left out.
            Assert.Equal("Invalid customer code (C1) or password. Please enter the correct validate data." + System.Environment.NewLine, text);
        }

        [Theory]
        [InlineData(Response.TooManyUsers, "exceeds the the maximum allowed total users (5)")]
        [InlineData(Response.TooLongSinceLastCheck, "max offline check days (14)")]
        [InlineData(Response.NewDatabases, "New database(s) are in used.")]
        [InlineData(Response.ActiveNoStoredSettings, "The license check was successful.")]
        public void OfflineCheckAnswersAreWordedLikeTheServerOnes(Response response, string expected)
        {
            // The expected texts insert 5, 6 and 14 from the stored packet. ActiveNoStoredSettings
            // reads as a successful check.
            var stored = new Packet { MaxUsers = 5, NumberOfUsers = 6, MaxCheckDays = 14 };

            Assert.Contains(expected, EnumHelper.ResponseString(response, stored));
        }
    }
}
