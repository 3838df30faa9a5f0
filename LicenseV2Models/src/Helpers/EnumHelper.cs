/*
 * Turns a license server Response value into readable text for the user. ResponseString is the
 * entry point. It first handles the exact unknown, success and corrupt-data values, then tries
 * GetDataError, then the no-contract and no-license cases, and otherwise joins VersionError,
 * ContractLimit and a few server-level lines. Each helper appends one newline-terminated line per
 * matching flag, so several flags set together yield several lines. The request packet supplies
 * the codes and counts quoted in the text, and the optional response packet, location and contract
 * fill in server-side limits.
 */
using LicenseV2Models.Enums;
using LicenseV2Models.Models;
using System.Linq;
using System.Text;

namespace LicenseV2Models.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// Returns the first non-blank message in a fixed precedence: data errors win over a
        /// missing contract, which wins over a missing license, which wins over the combined
        /// version and limit lines. For example, a response with both ProductInvalid and
        /// ContractExpired set returns only the product line.
        /// </summary>
        public static string ResponseString(Response response, Packet postPacket, Packet responsePacket = null, Location location = null, Contract contract = null)
        {
            // None, SuccessLicenseAdd, SuccessLicenseCheck and DataCorruptError are matched by
            // equality, so they apply only when no other flag is combined with them.
            if (response == Response.None)
                return "Reason unknown.";
            if (response == Response.SuccessLicenseAdd)
                return "The license has been successfully activated.";
            else if (response == Response.SuccessLicenseCheck)
                return "The license check was successful.";
            else if (response == Response.DataCorruptError)
                return "The data is corrupt.";
            else
            {
                var message = GetDataError(response, postPacket);
                if (!string.IsNullOrWhiteSpace(message))
                    return message;
                // Past the first four cases postPacket must not be null, because its fields are
                // read here and in GetDataError without a null check.
                if (response.HasFlag(Response.NoContractFound))
                    return $"No contract can be found for product (code: {postPacket.ProductCode}, name: {postPacket.ProductName}) and location (code: {postPacket.LocationCode}, customer code: {postPacket.CustomerCode}). Please apply for a contract to continue.";
                if (response.HasFlag(Response.NoLicenseFound))
                    return "No license can be found. Please activate license to continue.";
                else
                {
                    // Version lines come first, then contract limit lines, then the server-level
                    // lines below. For example, ContractExpired plus DateTimeError gives the
                    // expiry line followed by the out-of-sync line.
                    message = VersionError(response, postPacket) + ContractLimit(response, postPacket, responsePacket, location, contract);
                    var sb = new StringBuilder();

                    if (response.HasFlag(Response.DateTimeError))
                        sb.AppendLine("The datetime is out of sync with the server.");
                    if (response.HasFlag(Response.ServerError))
                        sb.AppendLine("An error occured on License Server.");
                    if (response.HasFlag(Response.NewDatabaseAdded))
                        sb.AppendLine("New database(s) are in used. Please check online.");

                    message += sb.ToString();
                    if (!string.IsNullOrWhiteSpace(message))
                        return message;
                    // Reached when none of the flags checked above is set, so an unrecognised
                    // error still yields a message.
                    return "License server got an error.";
                }
            }
        }

        /// <summary>
        /// Adds one line per input-validation flag, quoting the offending codes from the request
        /// packet. An empty result means no data error, and ResponseString then moves on.
        /// </summary>
        public static string GetDataError(Response response, Packet postPacket)
        {
            var sb = new StringBuilder();

            if (response.HasFlag(Response.CustomerCodeInvalid))
                sb.AppendLine("Invalid customer code (" + postPacket.CustomerCode + ") or password. Please enter the correct validate data.");
            if (response.HasFlag(Response.LocationInvalid))
                sb.AppendLine("Invalid location code (" + postPacket.LocationCode + "). Please enter the correct validate data.");
            if (response.HasFlag(Response.ProductInvalid))
                sb.AppendLine($"Invalid product (code: {postPacket.ProductCode}, name: {postPacket.ProductName}). Please contact your product seller.");

            return sb.ToString();
        }

        /// <summary>
        /// Quotes the version string sent in the request packet for each blocked-version flag. An
        /// empty result means nothing is blocked.
        /// </summary>
        public static string VersionError(Response response, Packet postPacket)
        {
            var sb = new StringBuilder();

            if (response.HasFlag(Response.FrontendVersionBlocked))
                sb.AppendLine("The frontend version " + postPacket.FrontendVersion + " is blocked. Please update it to a newer version or validate from frontend so that it could update the frontend version information if any.");
            if (response.HasFlag(Response.DatabaseVersionBlocked))
                sb.AppendLine("The database version " + postPacket.DatabaseVersion + " is blocked. Please update it to a newer version.");
            if (response.HasFlag(Response.GeneralVersionBlocked))
                sb.AppendLine("The general version " + postPacket.GeneralVersion + " is blocked. Please update it to a newer version.");

            return sb.ToString();
        }

        /// <summary>
        /// Limits come from the contract when one is given and fall back to the request packet
        /// otherwise. For example, with ConcurrentUserLimitReached, no contract,
        /// NumberOfConcurrentUsers 12 and MaxConcurrentUsers 10, the line reports 12 exceeding 10.
        /// </summary>
        public static string ContractLimit(Response response, Packet postPacket, Packet responsePacket = null, Location location = null, Contract contract = null)
        {
            var sb = new StringBuilder();

            if (response.HasFlag(Response.ContractExpired))
                sb.AppendLine("The contract has been expired on " + (contract?.EndDate ?? postPacket.EndDate).ToShortDateString() + " . Please extend it to continue.");
            if (response.HasFlag(Response.ContractNotStarted))
                sb.AppendLine("The contract has not started yet. It will start on " + (contract?.StartDate ?? postPacket.StartDate).ToShortDateString() + " .");
            // Registration and database counts have no packet fallback: a null responsePacket or
            // contract leaves the matching parentheses empty.
            if (response.HasFlag(Response.RegistrationLimitReached))
                sb.AppendLine($"The current amount  of licenses ({responsePacket?.NumberOfRegistrations}) exceeds the maximum allowed licenses ({contract?.MaxNumberOfRegistrations}). Please consider increasing the limit.");
            if (response.HasFlag(Response.UserLimitReached))
                sb.AppendLine($"The amount of total users ({postPacket.NumberOfUsers}) exceeds the the maximum allowed total users ({contract?.MaxTotalUsers ?? postPacket.MaxUsers}). Please consider increasing the limit.");
            if (response.HasFlag(Response.ConcurrentUserLimitReached))
                sb.AppendLine($"The amount of concurrent users ({postPacket.NumberOfConcurrentUsers}) exceeds the maximum allowed concurrent users ({contract?.MaxNumberOfConcurrentUsers ?? postPacket.MaxConcurrentUsers}). Please consider increase the limit.");
            if (response.HasFlag(Response.MaxDatabaseCombinationsReached))
                sb.AppendLine($"The current amount of databases ({responsePacket?.NumberOfDatabaseses}) exceeds the maximum allowed databases ({contract?.MaxDatabaseCombinations}). Please consider increasing the limit.");
            if (response.HasFlag(Response.HardwareInvalid))
                sb.AppendLine("The hardware code of the machine does not match the license's hardware code.");
            // The contract IP comes only from the location argument, so without one it prints as
            // empty.
            if (response.HasFlag(Response.IpInvalid))
                sb.AppendLine("Your IP address (" + postPacket?.LocationIp + ") does not match your contract's location IP (" + location?.IP + "). Please use the product with allowed IP or extend your contract of not limited in IP.");
            if (response.HasFlag(Response.ComputerNameInvalid))
                sb.AppendLine("The computer name of the machine doesn't match the license's.");
            if (response.HasFlag(Response.ContractBlocked))
                sb.AppendLine("The contract is blocked.");
            if (response.HasFlag(Response.LicenseBlocked))
                sb.AppendLine("The license is blocked.");
            if (response.HasFlag(Response.DeviceBlocked))
                sb.AppendLine("The device is blocked.");
            if (response.HasFlag(Response.MaxCheckDaysError))
                sb.AppendLine($"The license has exceeded its max offline check days ({contract?.MaxCheckDays ?? postPacket.MaxCheckDays}). Please check online.");

            return sb.ToString();
        }
    }
}
