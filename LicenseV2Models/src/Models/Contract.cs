/*
 * Stored contract tying a location to a product, with registration, user, concurrent-user and
 * database limits, a date range, a block flag, an IP restriction and a maximum number of check
 * days. EnumHelper.ContractLimit prefers these values over packet values when a contract is passed
 * to it. A plain holder of activation details follows the class.
 */
using Lordenix.Helpers;
using System;

namespace LicenseV2Models.Models
{
    public class Contract : Lordenix.DataAwareObject.DataAwareObject
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public int MaxNumberOfRegistrations { get; set; }
        public int MaxTotalUsers { get; set; }
        public int MaxNumberOfConcurrentUsers { get; set; }
        public int MaxDatabaseCombinations { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsBlocked { get; set; }
        public long LocationID { get; set; }
        public long ProductID { get; set; }
        public bool LimitByIp { get; set; }
        public int MaxCheckDays { get; set; }
        /// <summary>
        /// A MaxDatabaseCombinations of -1 means there is no database limit. For example, 5 gives
        /// true and -1 gives false.
        /// </summary>
        [Lordenix.DataAwareObject.IgnorePropertyAttribute] public bool HasLimitOnDatabases => MaxDatabaseCombinations != -1;


        public Contract() : this(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public Contract(Lordenix.LordenixCore core) : base(core)
        {
        }
    }

    /// <summary>
    /// Plain values used for activation: product name, location and customer codes, and the
    /// password in decrypted form.
    /// </summary>
    public class ContractActivationDetails
    {
        public string ProductName { get; set; }
        public string LocationCode { get; set; }
        public string CustomerCode { get; set; }
        public string DecryptedPassword { get; set; }
    }
}
