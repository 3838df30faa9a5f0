/*
 * Defines event data for a failed check, which holds a reason plus the online and offline response
 * texts. Also defines LicenseInfo, a snapshot of a license's customer, modules, dates, limits and
 * versions. LicenseInfo compares by value over all of its properties, and its hash code combines
 * the same properties so that equal instances hash alike.
 */
using System;
using System.Collections.Generic;

namespace LicenseV2ModuleApi.Models
{
    public class LicenseCheckFailedEventArgs
    {
        public ERreason Reason { get; set; }
        /// <summary>
        /// Both responses default to an empty string rather than null, so readers can use them
        /// without a null check.
        /// </summary>
        public string OnlineResponse { get; set; } = "";
        public string OfflineResponse { get; set; } = "";

        /// <summary>
        /// None is the enum's default value, so a new instance reports None until Reason is set.
        /// </summary>
        public enum ERreason
        {
            None,
            LicenseWebSessionMissing,
            CheckError
        }
    }




    public class LicenseInfo
    {
        public string CustomerCode { get; set; }
        public string ProductName { get; set; }
        public IEnumerable<ModuleInfo> Modules { get; set; }
        public IEnumerable<ModuleInfo> AllModules { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime LastCheckDate { get; set; }
        public int MaxCheckDays { get; set; }
        public int MaxUsers { get; set; }
        public int MaxConcurrentUsers { get; set; }
        public int NumberOfConcurrentUsers { get; set; }
        public int MaxDatabaseses { get; set; }
        public int NumberOfDatabaseses { get; set; }
        public string FrontendVersion { get; set; }
        public string DatabaseVersion { get; set; }
        public string GeneralVersion { get; set; }
        public string LocationCode { get; set; }

        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument or one of another type, and either case
            // compares unequal.
            var info = obj as LicenseInfo;
            // The module sequences go through the default comparer for IEnumerable, which compares
            // references. Two instances holding equal modules in different collections are
            // therefore unequal, while every other property compares by value.
            return info != null &&
                   CustomerCode == info.CustomerCode &&
                   ProductName == info.ProductName &&
                   EqualityComparer<IEnumerable<ModuleInfo>>.Default.Equals(Modules, info.Modules) &&
                   EqualityComparer<IEnumerable<ModuleInfo>>.Default.Equals(AllModules, info.AllModules) &&
                   StartDate == info.StartDate &&
                   EndDate == info.EndDate &&
                   LastCheckDate == info.LastCheckDate &&
                   MaxCheckDays == info.MaxCheckDays &&
                   MaxUsers == info.MaxUsers &&
                   MaxDatabaseses == info.MaxDatabaseses &&
                   NumberOfDatabaseses == info.NumberOfDatabaseses &&
                   MaxConcurrentUsers == info.MaxConcurrentUsers &&
                   NumberOfConcurrentUsers == info.NumberOfConcurrentUsers &&
                   FrontendVersion == info.FrontendVersion &&
                   DatabaseVersion == info.DatabaseVersion &&
                   GeneralVersion == info.GeneralVersion &&
                   LocationCode == info.LocationCode;
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running value by a fixed constant and adds one property's
            // hash, relying on the unchecked wrap-around that C# uses by default. Null strings and
            // null sequences contribute 0. The set of properties matches Equals, so equal objects
            // get equal hashes.
            var hashCode = 2111779207;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CustomerCode);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ProductName);
            hashCode = hashCode * -1521134295 + EqualityComparer<IEnumerable<ModuleInfo>>.Default.GetHashCode(Modules);
            hashCode = hashCode * -1521134295 + EqualityComparer<IEnumerable<ModuleInfo>>.Default.GetHashCode(AllModules);
            hashCode = hashCode * -1521134295 + StartDate.GetHashCode();
            hashCode = hashCode * -1521134295 + EndDate.GetHashCode();
            hashCode = hashCode * -1521134295 + LastCheckDate.GetHashCode();
            hashCode = hashCode * -1521134295 + MaxCheckDays.GetHashCode();
            hashCode = hashCode * -1521134295 + MaxUsers.GetHashCode();
            hashCode = hashCode * -1521134295 + MaxDatabaseses.GetHashCode();
            hashCode = hashCode * -1521134295 + NumberOfDatabaseses.GetHashCode();
            hashCode = hashCode * -1521134295 + MaxConcurrentUsers.GetHashCode();
            hashCode = hashCode * -1521134295 + NumberOfConcurrentUsers.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FrontendVersion);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DatabaseVersion);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(GeneralVersion);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(LocationCode);
            return hashCode;
        }
    }
}
