namespace BudgetModule.BLL.Helpers
{
    using System.Collections.Generic;
    using Lordenix;
    using Lordenix.Helpers.Extentions;
    using BudgetModule.BLL.Models.Budgeting;

    /// <summary>
    /// Helper class for account types
    /// </summary>
    public class AccountTypeHelper
    {
        private readonly LordenixCore Core;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountTypeHelper" /> class.
        /// </summary>
        /// <param name="core">The core.</param>
        public AccountTypeHelper(LordenixCore core)
        {
            this.Core = core;
        }

        /// <summary>
        /// Gets the type of the account.
        /// </summary>
        /// <param name="itemSegment">The item segment.</param>
        /// <param name="scoaVersion">The scoa version.</param>
        /// <param name="scoaTableName">Name of the scoa table.</param>
        /// <returns>an acoount type ID</returns>
        public int GetAccountType(SegmentModel itemSegment, int scoaVersion, string scoaTableName)
        {
            var parameter = new Dictionary<string, object>
            {
                { "@Guid", itemSegment.NodeGuid }
            };

            // The description lookup reads the SCOA database, not this module's database.
            var dataTable = new ScoaDatabaseHelper().GetScoaDb(this.Core).FillTable($"SELECT ShortDesc0, ShortDesc1, ShortDesc2 FROM {scoaTableName} WHERE SCOAId = @Guid", parameter);

            // If no SCOA row has this guid, Rows[0] throws. The method expects the segment guid to
            // exist in the given table.
            string shortDesc0 = dataTable.Rows[0].FieldOrDefault<string>("ShortDesc0");
            string shortDesc1 = dataTable.Rows[0].FieldOrDefault<string>("ShortDesc1");
            string shortDesc2 = dataTable.Rows[0].FieldOrDefault<string>("ShortDesc2");

            // The name built here must match FullATName exactly for the id lookup to find it.
            var accountTypeName = this.GetAccountTypeName(scoaVersion, itemSegment, shortDesc0, shortDesc1, shortDesc2);

            return this.GetAccountType(accountTypeName);
        }

        /// <summary>
        /// Gets the type of the account.
        /// </summary>
        /// <param name="scoaVersion">The scoa version.</param>
        /// <param name="itemSegmentModelAllVersions">The item segment model all versions.</param>
        /// <returns>an account type ID</returns>
        public int GetAccountType(int scoaVersion, SegmentModelAllVersions itemSegmentModelAllVersions)
        {
            string accountTypeName = this.GetAccountTypeName(scoaVersion, itemSegmentModelAllVersions);

            return this.GetAccountType(accountTypeName);
        }

        /// <summary>
        /// Gets the name of the account type.
        /// </summary>
        /// <param name="scoaVersion">The scoa version.</param>
        /// <param name="segmentModelAllVersions">The segment model all versions.</param>
        /// <returns>A string</returns>
        public string GetAccountTypeName(int scoaVersion, SegmentModelAllVersions segmentModelAllVersions)
        {
            // Only version 1 uses the SCOA-file rule. Every other version value falls through to
            // the version-two rule.
            if (scoaVersion == 1)
            {
                return this.GetAccountTypeNameForScoaOne(segmentModelAllVersions);
            }

            return this.GetAccountTypeNameForScoaTwo(segmentModelAllVersions);
        }

        /// <summary>
        /// Gets the name of the account type.
        /// </summary>
        /// <param name="scoaVersion">The scoa version.</param>
        /// <param name="itemSegment">The item segment.</param>
        /// <param name="shortDesc0">The short desc0.</param>
        /// <param name="shortDesc1">The short desc1.</param>
        /// <param name="shortDesc2">The short desc2.</param>
        /// <returns>String</returns>
        public string GetAccountTypeName(int scoaVersion, SegmentModel itemSegment, string shortDesc0, string shortDesc1, string shortDesc2)
        {
            if (scoaVersion == 1)
            {
                return this.GetAccountTypeNameForScoaOne(itemSegment.SCOAFile, shortDesc0, shortDesc1, shortDesc2);
            }

            // Version two classifies by the first two characters of the account number. An account
            // number shorter than two characters makes Substring throw.
            return this.GetAccountTypeNameForScoaTwo(itemSegment.AccountNumber.Substring(0, 2), shortDesc0, shortDesc1, shortDesc2);
        }

        /// <summary>
        /// Gets the type of the account.
        /// </summary>
        /// <param name="accountTypeName">Name of the account type.</param>
        /// <returns>Integer</returns>
        private int GetAccountType(string accountTypeName)
        {
            // The name is matched exactly. For an empty name or one with no match, the result
            // depends on what RunScalar returns for no row.
            return this.Core.Database.RunScalar<int>("SELECT ID FROM _as_DORDERA_FullAccountType WHERE FullATName = @accountTypeName", new Dictionary<string, object> { { "@accountTypeName", accountTypeName } });
        }

        /// <summary>
        /// Gets the name of the account type for scoa version one.
        /// </summary>
        /// <param name="segmentModelAllVersions">The segment model all versions.</param>
        /// <returns>The account type name</returns>
        private string GetAccountTypeNameForScoaOne(SegmentModelAllVersions segmentModelAllVersions)
        {
            return this.GetAccountTypeNameForScoaOne(segmentModelAllVersions.SCOAFile, segmentModelAllVersions.ShortDesc0, segmentModelAllVersions.ShortDesc1, segmentModelAllVersions.ShortDesc2);
        }

        /// <summary>
        /// Gets the name of the account type for scoa version one.
        /// </summary>
        /// <param name="scoaFile">The scoa file.</param>
        /// <param name="shortDesc0">The short desc0.</param>
        /// <param name="shortDesc1">The short desc1.</param>
        /// <param name="shortDesc2">The short desc2.</param>
        /// <returns>The account type name</returns>
        private string GetAccountTypeNameForScoaOne(string scoaFile, string shortDesc0, string shortDesc1, string shortDesc2)
        {
            // Items under "ITEM AL" and revenue items are named from the third level. Everything
            // else uses the second level.
            if (scoaFile == "ITEM AL" || shortDesc1 == "Non-exchange Revenue" || shortDesc1 == "Exchange Revenue")
            {
                // Without a third-level description there is no name. An empty string is returned,
                // and the id lookup will not match it.
                if (shortDesc2 != string.Empty)
                {
                    // Example: shortDesc0 "Revenue", shortDesc1 "Exchange Revenue", shortDesc2
                    // "Rent" gives "Rent [Revenue - Exchange Revenue]".
                    return shortDesc2 + " [" + shortDesc0 + " - " + shortDesc1 + "]";
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // Example: shortDesc0 "Expenditure", shortDesc1 "Employee Costs" gives "Employee
                // Costs [Expenditure]".
                return shortDesc1 + " [" + shortDesc0 + "]";
            }
        }

        /// <summary>
        /// Gets the name of the account type for scoa version two.
        /// </summary>
        /// <param name="segmentModelAllVersions">The segment model all versions.</param>
        /// <returns>The account type name</returns>
        private string GetAccountTypeNameForScoaTwo(SegmentModelAllVersions segmentModelAllVersions)
        {
            return this.GetAccountTypeNameForScoaTwo(segmentModelAllVersions.AccountNumberPrefix, segmentModelAllVersions.ShortDesc0, segmentModelAllVersions.ShortDesc1, segmentModelAllVersions.ShortDesc2);
        }

        /// <summary>
        /// Gets the name of the account type for scoa version two.
        /// </summary>
        /// <param name="accountNumberPrefix">The account number prefix.</param>
        /// <param name="shortDesc0">The short desc0.</param>
        /// <param name="shortDesc1">The short desc1.</param>
        /// <param name="shortDesc2">The short desc2.</param>
        /// <returns>The account type name</returns>
        private string GetAccountTypeNameForScoaTwo(string accountNumberPrefix, string shortDesc0, string shortDesc1, string shortDesc2)
        {
            // This matches the version-one rule, except that the prefixes "IL" and "IA" take the
            // place of the "ITEM AL" file test.
            if (accountNumberPrefix == "IL" || accountNumberPrefix == "IA" || shortDesc1 == "Non-exchange Revenue" || shortDesc1 == "Exchange Revenue")
            {
                // A null shortDesc2 is not equal to empty, so it goes on to build a name with an
                // empty third part.
                if (shortDesc2 != string.Empty)
                {
                    return shortDesc2 + " [" + shortDesc0 + " - " + shortDesc1 + "]";
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return shortDesc1 + " [" + shortDesc0 + "]";
            }
        }
    }
}
