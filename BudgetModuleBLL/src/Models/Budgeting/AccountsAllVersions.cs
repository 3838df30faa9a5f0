/*
 * Keeps one row per account and SCOA version, holding the account name, a description and ten
 * segment codes, and copies each saved name into a per-version name column on the Accounts table.
 * Save first persists the row through the base class, then looks up the version's FullVersion text
 * and writes Master_Sub_Account into the column named ucAccountName followed by that text.
 * GetValidationErrors combines attribute checks with a check that no other row has the same
 * version and all ten segment codes. The two Load methods build unsaved instances, and
 * UpdateFromAccountExtension copies values onto this one; the caller saves afterwards.
 * SetNewAccountExtensionIndication must run before validation when a row has no account link yet.
 */
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using BudgetModule.BLL.Exceptions;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class AccountsAllVersions : DataAwareObject, IValidatable
    {
        public AccountsAllVersions() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public AccountsAllVersions(LordenixCore core) : base(core) { }
        
        public int AccountLink { get; set; }

        [SizeConstraint(91)]
        public string Master_Sub_Account { get; set; }

        [SizeConstraint(255)]
        public string Description { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment0Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment1Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment2Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment3Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment4Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment5Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment6Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment7Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment8Code { get; set; }

        [SizeConstraint(15)]
        public string cGLSegment9Code { get; set; }

        public int SCOAVersion { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Set only through SetNewAccountExtensionIndication; when true, GetValidationErrors
        /// accepts an AccountLink below 1.
        /// </summary>
        private bool belongsToNewAccount = false;

        public override void Save(bool saveLinkedData)
        {
            // The base save runs before the version lookup, so when the lookup finds nothing and
            // the exception below is thrown, this row has already been stored.
            base.Save(saveLinkedData);

            // Maps the numeric SCOAVersion to its FullVersion text; when no version row matches,
            // the result is null and control reaches the throw.
            var fullversion = core.Database.RunScalar<string>($@"
SELECT FullVersion 
FROM [SCOA].[dbo].[_as_SCOA_ScoaVersions]
WHERE InternalVersion = @internalVersion", new System.Collections.Generic.Dictionary<string, object>
            {
                { "@internalVersion", SCOAVersion }
            });

            if (fullversion != null)
            {
                // If FullVersion were "V1", the column updated would be ucAccountNameV1, so
                // Accounts needs such a column for every version that is saved.
                var versionField = "ucAccountName" + fullversion;
                // Writes this row's name onto the Accounts row whose AccountLink equals this row's
                // AccountLink.
                ModelCoreProviderHelper.CoreFetcher().Database.Run($"UPDATE Accounts SET {versionField} = @Name WHERE AccountLink = @accLink", new System.Collections.Generic.Dictionary<string, object>
                {
                    { "@Name", Master_Sub_Account },
                    { "@accLink", AccountLink },
                });
            }
            else
            {
                throw new BudgetModuleException($"Invalid SCOAVersion {SCOAVersion} on AccountsAllVersion with AccountLink  {AccountLink}");

            }
        }

        public ErrorCollection GetValidationErrors()
        {
            ValidationContext context = new ValidationContext(this);
            List<ValidationResult> validationResult = new List<ValidationResult>();
            // Passing true checks every validation attribute on every property, not just Required,
            // and collects all failures rather than stopping at the first.
            Validator.TryValidateObject(this, context, validationResult, true);

            var errors = new ErrorCollection(validationResult);

            // An AccountLink of 0 or less means the row is not linked to an account yet; this is
            // an error unless SetNewAccountExtensionIndication(true) was called first.
            if (AccountLink < 1 && !this.belongsToNewAccount)
            {
                errors.Add(Severity.Error, "There are accounts that have not been pushed to Sage.");
            }
            
            // COALESCE turns stored null codes into empty strings, and the parameters below apply
            // ?? "" to this object's codes, so null and blank are treated as equal. For example, a
            // row with segments 0 to 2 set and 3 to 9 null matches another row with the same first
            // three codes and the rest empty. ID <> @ID keeps this row from counting as its own
            // duplicate.
            string query = @"SELECT COUNT(*) FROM " + TableName + @"
WHERE SCOAVersion = @SCOAVersion
AND COALESCE(cGLSegment0Code,'') = @cGLSegment0Code
AND COALESCE(cGLSegment1Code,'') = @cGLSegment1Code
AND COALESCE(cGLSegment2Code,'') = @cGLSegment2Code
AND COALESCE(cGLSegment3Code,'') = @cGLSegment3Code
AND COALESCE(cGLSegment4Code,'') = @cGLSegment4Code
AND COALESCE(cGLSegment5Code,'') = @cGLSegment5Code
AND COALESCE(cGLSegment6Code,'') = @cGLSegment6Code
AND COALESCE(cGLSegment7Code,'') = @cGLSegment7Code
AND COALESCE(cGLSegment8Code,'') = @cGLSegment8Code
AND COALESCE(cGLSegment9Code,'') = @cGLSegment9Code
AND ID <> @ID";
            var dbResult = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(query, new System.Collections.Generic.Dictionary<string, object>
            {
                { "SCOAVersion", SCOAVersion },
                { "@cGLSegment0Code", cGLSegment0Code ?? "" },
                { "@cGLSegment1Code", cGLSegment1Code ?? "" },
                { "@cGLSegment2Code", cGLSegment2Code ?? "" },
                { "@cGLSegment3Code", cGLSegment3Code ?? "" },
                { "@cGLSegment4Code", cGLSegment4Code ?? "" },
                { "@cGLSegment5Code", cGLSegment5Code ?? "" },
                { "@cGLSegment6Code", cGLSegment6Code ?? "" },
                { "@cGLSegment7Code", cGLSegment7Code ?? "" },
                { "@cGLSegment8Code", cGLSegment8Code ?? "" },
                { "@cGLSegment9Code", cGLSegment9Code ?? "" },
                { "ID", ID },
            });
            // Any other row with the same version and all ten codes makes this one fail
            // validation.
            if(dbResult > 0)
            {
                errors.Add(Severity.Error, "An account with the supplied segment codes and scoa version already exists in the all versions datatable.");
            }
            return errors;
        }

        /// <summary>
        /// SAVE THE RESULT AFTER RUNNING this method.
        /// Loads an AccountsAllVersions object from an AccountExtension object.
        /// </summary>
        /// <param name="accountExtension">The AccountExtension to load the details from</param>
        public AccountsAllVersions LoadFromAccountExtension(AccountExtension accountExtension, bool forceCreation)
        {
            // Called before the Segment0 to Segment9 properties are read below.
            accountExtension.CheckSegmentsAreLoaded();

            AccountsAllVersions accountsAllVersions = null;
            // An extension that already has an account looks for an existing row with the same
            // version and codes; FirstOrDefault gives null when none matches.
            if (accountExtension.AccountId > 0)
            {
                accountsAllVersions = new AccountsAllVersions().GetList<AccountsAllVersions>(new System.Collections.Generic.Dictionary<string, object>
                {
                    { "SCOAVersion", accountExtension.SCOAVersion },
                    { "cGLSegment0Code", accountExtension.Segment0?.Code ?? "" },
                    { "cGLSegment1Code", accountExtension.Segment1?.Code ?? "" },
                    { "cGLSegment2Code", accountExtension.Segment2?.Code ?? "" },
                    { "cGLSegment3Code", accountExtension.Segment3?.Code ?? "" },
                    { "cGLSegment4Code", accountExtension.Segment4?.Code ?? "" },
                    { "cGLSegment5Code", accountExtension.Segment5?.Code ?? "" },
                    { "cGLSegment6Code", accountExtension.Segment6?.Code ?? "" },
                    { "cGLSegment7Code", accountExtension.Segment7?.Code ?? "" },
                    { "cGLSegment8Code", accountExtension.Segment8?.Code ?? "" },
                    { "cGLSegment9Code", accountExtension.Segment9?.Code ?? "" },

                }).FirstOrDefault();
            }



            // The single | evaluates both operands. A new row replaces any row found above when
            // the extension has no account yet or forceCreation is set. For example, AccountId 12
            // with forceCreation false returns the row found above, or null if there is none.
            // AccountId 0 builds a new row with AccountLink 0.
            if (accountExtension.AccountId <= 0 | forceCreation)
            {
                // Built with the parameterless constructor, so the new row takes its core from
                // ModelCoreProviderHelper.CoreFetcher, and it starts active, with null segment
                // codes stored as empty strings.
                accountsAllVersions = new AccountsAllVersions
                {
                    AccountLink = accountExtension.AccountId,
                    Master_Sub_Account = accountExtension.Name,
                    Description = accountExtension.Description,
                    cGLSegment0Code = accountExtension.Segment0?.Code ?? "",
                    cGLSegment1Code = accountExtension.Segment1?.Code ?? "",
                    cGLSegment2Code = accountExtension.Segment2?.Code ?? "",
                    cGLSegment3Code = accountExtension.Segment3?.Code ?? "",
                    cGLSegment4Code = accountExtension.Segment4?.Code ?? "",
                    cGLSegment5Code = accountExtension.Segment5?.Code ?? "",
                    cGLSegment6Code = accountExtension.Segment6?.Code ?? "",
                    cGLSegment7Code = accountExtension.Segment7?.Code ?? "",
                    cGLSegment8Code = accountExtension.Segment8?.Code ?? "",
                    cGLSegment9Code = accountExtension.Segment9?.Code ?? "",
                    SCOAVersion = accountExtension.SCOAVersion,
                    Active = true,
                };
            }

            // Nothing is saved here, and the result can be null in the case described above.
            return accountsAllVersions;
        }

        /// <summary>
        /// SAVE THE RESULT AFTER RUNNING this method.
        /// Loads an AccountsAllVersions object from an AccountExtensionAllVerions object.
        /// </summary>
        /// <param name="accountExtensionAllVersions">The AccountExtensionAllVersions to load the details from</param>
        public AccountsAllVersions LoadFromAccountExtensionAllVersions(AccountExtensionAllVersions accountExtensionAllVersions)
        {
            // Builds a new instance on each call; AccountLink comes from loading the
            // AccountExtension with the given id through this object's core and reading its
            // AccountId.
            return new AccountsAllVersions
            {
                AccountLink = new AccountExtension(LinkedLordenixCore).LoadById(accountExtensionAllVersions.AccountExtensionId).AccountId,
                Master_Sub_Account = accountExtensionAllVersions.Name,
                Description = accountExtensionAllVersions.Description,
                cGLSegment0Code = accountExtensionAllVersions.SegmentModel0Code ?? "",
                cGLSegment1Code = accountExtensionAllVersions.SegmentModel1Code ?? "",
                cGLSegment2Code = accountExtensionAllVersions.SegmentModel2Code ?? "",
                cGLSegment3Code = accountExtensionAllVersions.SegmentModel3Code ?? "",
                cGLSegment4Code = accountExtensionAllVersions.SegmentModel4Code ?? "",
                cGLSegment5Code = accountExtensionAllVersions.SegmentModel5Code ?? "",
                cGLSegment6Code = accountExtensionAllVersions.SegmentModel6Code ?? "",
                cGLSegment7Code = accountExtensionAllVersions.SegmentModel7Code ?? "",
                cGLSegment8Code = accountExtensionAllVersions.SegmentModel8Code ?? "",
                cGLSegment9Code = accountExtensionAllVersions.SegmentModel9Code ?? "",
                SCOAVersion = accountExtensionAllVersions.SCOAVersion,
                Active = accountExtensionAllVersions.Active
            };
        }

        /// <summary>
        /// DOES NOT SAVE
        /// Updates local object's details according to supplied AccountExtension object.
        /// </summary>
        public void UpdateFromAccountExtension(AccountExtension accountExtension)
        {
            accountExtension.CheckSegmentsAreLoaded();

            // AccountLink, SCOAVersion and Active stay as they were; only the name, the
            // description and the segment codes are refreshed, with null codes stored as empty
            // strings.
            Description = accountExtension.Description;
            Master_Sub_Account = accountExtension.Name;
            cGLSegment0Code = accountExtension.Segment0?.Code ?? "";
            cGLSegment1Code = accountExtension.Segment1?.Code ?? "";
            cGLSegment2Code = accountExtension.Segment2?.Code ?? "";
            cGLSegment3Code = accountExtension.Segment3?.Code ?? "";
            cGLSegment4Code = accountExtension.Segment4?.Code ?? "";
            cGLSegment5Code = accountExtension.Segment5?.Code ?? "";
            cGLSegment6Code = accountExtension.Segment6?.Code ?? "";
            cGLSegment7Code = accountExtension.Segment7?.Code ?? "";
            cGLSegment8Code = accountExtension.Segment8?.Code ?? "";
            cGLSegment9Code = accountExtension.Segment9?.Code ?? "";
        }

        public void SetNewAccountExtensionIndication(bool isNew)
        {
            // Must be set before GetValidationErrors for a row whose account does not exist yet.
            this.belongsToNewAccount = isNew;
        }
    }
}
