/*
 * Keeps a copy of an account extension's name, description and segment codes for one SCOA version,
 * so the extension can be checked and reported against each version. The copy is filled from an
 * AccountExtension, either by updating an existing object with UpdateFromAccountExtension or by
 * LoadFromAccountExtension, which fetches the stored copy or builds a new one. LoadSegmentList
 * turns the ten stored codes into SegmentModelAllVersions objects, and LoadReportingFields reads
 * the Item and Function segments from that list to derive AccountType and the two combination
 * strings. Validate reports each rule that fails, and the new-extension flag set through
 * SetNewAccountExtensionIndication relaxes the id check for copies of extensions that have no id
 * yet.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using BudgetModule.BLL.Helpers;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class AccountExtensionAllVersions : DataAwareObject, IValidatableObject
    {
        /// <summary>
        /// Uses the core from ModelCoreProviderHelper.CoreFetcher(); the explicit flag assignment
        /// restates the bool default so that validation starts out requiring an AccountExtensionId.
        /// </summary>
        public AccountExtensionAllVersions()
            : base(ModelCoreProviderHelper.CoreFetcher())
        {
            belongsToNewAccountExtension = false;
        }

        /// <summary>
        /// Constructor that allows you to use a specific LordenixCore instance
        /// </summary>
        /// <param name="core">LordenixCore instance to use</param>
        public AccountExtensionAllVersions(LordenixCore core)
            : base(core)
        {
            belongsToNewAccountExtension = false;
        }


        /// <summary>
        /// Id of the AccountExtension this row copies; values below 1 fail validation unless the
        /// new-extension flag is set.
        /// </summary>
        public long AccountExtensionId { get; set; }

         [SizeConstraint(50)]
         public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Codes for segments 0 to 9 are kept as strings of at most 15 characters;
        /// UpdateFromAccountExtension and LoadFromAccountExtension store "" rather than null when
        /// the source segment is missing.
        /// </summary>
        [SizeConstraint(15)]
        public string SegmentModel0Code { get; set; }

        /// <summary>
        /// Built from the segment's NodeGuid in upper case, plus "-" and the breakdown number when
        /// that number is above 0; a 36-character guid with a short suffix stays within 45.
        /// </summary>
        [SizeConstraint(45)]
        public string SegmentModel0Guid { get; set; }

        /// <summary>
        /// Nothing in this class assigns Segment0 to Segment6, so GetSegmentModel returns only what
        /// a caller has set on them.
        /// </summary>
        [IgnoreProperty]
        public SegmentModel Segment0 { get; set; }


        [SizeConstraint(15)]
        public string SegmentModel1Code { get; set; }

        [SizeConstraint(45)]
        public string SegmentModel1Guid { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment1 { get; set; }


        [SizeConstraint(15)]
        public string SegmentModel2Code { get; set; }

        [SizeConstraint(45)]
        public string SegmentModel2Guid { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment2 { get; set; }


        [SizeConstraint(15)]
        public string SegmentModel3Code { get; set; }

        [SizeConstraint(45)]
        public string SegmentModel3Guid { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment3 { get; set; }


        [SizeConstraint(15)]
        public string SegmentModel4Code { get; set; }

        [SizeConstraint(45)]
        public string SegmentModel4Guid { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment4 { get; set; }


        [SizeConstraint(15)]
        public string SegmentModel5Code { get; set; }

        [SizeConstraint(45)]
        public string SegmentModel5Guid { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment5 { get; set; }


        /// <summary>
        /// Segment 6 has no guid column, and LoadSegmentList resolves its code through SegmentModel
        /// rather than by SCOA version.
        /// </summary>
        [SizeConstraint(15)]
        public string SegmentModel6Code { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment6 { get; set; }


        /// <summary>
        /// Segments 7 to 9 have codes only; NotAllSegmentsAreFilledIn does not require them.
        /// </summary>
        [SizeConstraint(15)]
        public string SegmentModel7Code { get; set; }

        [SizeConstraint(15)]
        public string SegmentModel8Code { get; set; }

        [SizeConstraint(15)]
        public string SegmentModel9Code { get; set; }

        public int SCOAVersion { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Set by LoadReportingFields from the Item segment and the SCOAVersion.
        /// </summary>
        public int AccountType { get; set; }

        [MaxLength(400)]
        public string ucBSACOSAItemCombi { get; set; }

        [MaxLength(255)]
        public string ucOSAFunctionCombi { get; set; }

        [IgnoreProperty]
        public List<SegmentModelAllVersions> SegmentList { get; set; }

        /// <summary>
        /// Requires SCOAVersion and the segment codes to be set first, because the Item and
        /// Function segments are looked up in the list this call rebuilds. SegmentList[n] matches
        /// segment number n only while no earlier code is null, since null codes are skipped
        /// without leaving a placeholder.
        /// </summary>
        public void LoadReportingFields()
        {
            LoadSegmentList();
            SegmentModelAllVersions itemSegment = SegmentList[new SegmentHelper(core).FindSegmentNumber("Item")];
            SegmentModelAllVersions functionSegment = SegmentList[new SegmentHelper(core).FindSegmentNumber("Function")];

            AccountType = new AccountTypeHelper(core).GetAccountType(SCOAVersion, itemSegment);

            this.ucBSACOSAItemCombi = AccountExtensionAllVersionsHelper.GetucBCACOSEItemCombi(itemSegment);
            this.ucOSAFunctionCombi = AccountExtensionAllVersionsHelper.GetucOSAFunctionCombi(functionSegment);
        }

        /// <summary>
        /// Builds SegmentList from the ten code properties in order 0 to 9, using the given core
        /// or, if none is given, this object's own core.
        /// </summary>
        public void LoadSegmentList(LordenixCore lordenixCore = null)
        {

            if (lordenixCore == null) lordenixCore = core;

            List<SegmentModelAllVersions> segmentModelAllVersionsList = new List<SegmentModelAllVersions>();

            List<string> segmentCodeList = new List<string>();

            segmentCodeList.Add(SegmentModel0Code);
            segmentCodeList.Add(SegmentModel1Code);
            segmentCodeList.Add(SegmentModel2Code);
            segmentCodeList.Add(SegmentModel3Code);
            segmentCodeList.Add(SegmentModel4Code);
            segmentCodeList.Add(SegmentModel5Code);
            segmentCodeList.Add(SegmentModel6Code);
            segmentCodeList.Add(SegmentModel7Code);
            segmentCodeList.Add(SegmentModel8Code);
            segmentCodeList.Add(SegmentModel9Code);

            // The loop starts i at -1 and increments it first, so i equals the segment number even
            // for entries that are skipped by continue.
            int i = -1;
            foreach (string segmentCode in segmentCodeList)
            {
                i++;

                // A null code adds no entry, which shifts every later segment one place down in
                // SegmentList.
                if (segmentCode == null) { continue; }

                // Segments other than 6 are loaded by code and this object's SCOAVersion; an empty
                // string is not skipped here and is passed through to that lookup.
                if (i != 6)
                {
                    SegmentModelAllVersions segmentModelAllVersions = new SegmentModelAllVersions(lordenixCore)
                        .LoadFromCodeAndScoaVersion(segmentCode,
                        this.SCOAVersion);

                    segmentModelAllVersionsList.Add(segmentModelAllVersions);
                    continue;
                }
                else if (segmentCode == "") continue;

                // Segment 6 is found by its code alone, taking the first match, then converted and
                // given its SCOA details before being added.
                SegmentModel segmentModel = new SegmentModel(lordenixCore).GetList<SegmentModel>(
                    new Dictionary<string, object>()
                    {
                            { "Code", segmentCode }
                    }
                    )
                    .FirstOrDefault();

                SegmentModelAllVersions segmentModelAllVersion = new SegmentModelAllVersions(lordenixCore)
                    .LoadFromSegmentModel(segmentModel);

                segmentModelAllVersion.LoadSCOADetails();

                segmentModelAllVersionsList.Add(segmentModelAllVersion);
            }

            // The list is replaced as a whole, not merged with an earlier one.
            SegmentList = segmentModelAllVersionsList;
        }

        /// <summary>
        /// Overwrites the id, name, description, codes and guids of this object from the given
        /// extension, once its segments have been checked as loaded; SCOAVersion and Active are
        /// left unchanged. For a segment with breakdown number 3, the guid string is the upper-case
        /// NodeGuid followed by "-3"; a missing segment gives the upper-case Guid.Empty string.
        /// </summary>
        public void UpdateFromAccountExtension(AccountExtension accountExtension)
        {
            accountExtension.CheckSegmentsAreLoaded();

            this.AccountExtensionId = accountExtension.ID;
            this.Name = accountExtension.Name;
            this.Description = accountExtension.Description;

            this.SegmentModel0Code = accountExtension.Segment0?.Code ?? "";
            this.SegmentModel1Code = accountExtension.Segment1?.Code ?? "";
            this.SegmentModel2Code = accountExtension.Segment2?.Code ?? "";
            this.SegmentModel3Code = accountExtension.Segment3?.Code ?? "";
            this.SegmentModel4Code = accountExtension.Segment4?.Code ?? "";
            this.SegmentModel5Code = accountExtension.Segment5?.Code ?? "";
            this.SegmentModel6Code = accountExtension.Segment6?.Code ?? "";
            this.SegmentModel7Code = accountExtension.Segment7?.Code ?? "";
            this.SegmentModel8Code = accountExtension.Segment8?.Code ?? "";
            this.SegmentModel9Code = accountExtension.Segment9?.Code ?? "";

            this.SegmentModel0Guid = (accountExtension.Segment0?.NodeGuid ?? Guid.Empty).ToString().ToUpper()  + ((accountExtension.Segment0?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment0?.InternalBreakDownNumber.ToString().ToUpper() : "");
            this.SegmentModel1Guid = (accountExtension.Segment1?.NodeGuid ?? Guid.Empty).ToString().ToUpper()+ ((accountExtension.Segment1?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment1?.InternalBreakDownNumber.ToString().ToUpper() : ""); ;
            this.SegmentModel2Guid = (accountExtension.Segment2?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment2?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment2?.InternalBreakDownNumber.ToString().ToUpper() : ""); ;
            this.SegmentModel3Guid = (accountExtension.Segment3?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment3?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment3?.InternalBreakDownNumber.ToString().ToUpper() : ""); ;
            this.SegmentModel4Guid = (accountExtension.Segment4?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment4?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment4?.InternalBreakDownNumber.ToString().ToUpper() : ""); ;
            this.SegmentModel5Guid = (accountExtension.Segment5?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment5?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment5?.InternalBreakDownNumber.ToString().ToUpper() : "");

        }

        /// <summary>
        /// A saved extension (ID above 0) returns the stored copy that matches both its SCOAVersion
        /// and ID, or null if there is none; that lookup uses the default core, not this object's.
        /// An unsaved extension gets a new, unstored, active copy whose AccountExtensionId stays 0,
        /// so Validate reports the missing id unless SetNewAccountExtensionIndication(true) is
        /// called on it.
        /// </summary>
        public AccountExtensionAllVersions LoadFromAccountExtension(AccountExtension accountExtension)
        {
            accountExtension.CheckSegmentsAreLoaded();
            if (accountExtension.ID > 0)
            {
                var accountExtensionAllVersions = new AccountExtensionAllVersions()
                    .GetList<AccountExtensionAllVersions>(new Dictionary<string, object>()
                    {
                        {"SCOAVersion", accountExtension.SCOAVersion},
                        {"AccountExtensionId", accountExtension.ID}
                    })
                    .FirstOrDefault();
                return accountExtensionAllVersions;
            }
            else
            {
                var accountExtensionAllVersions = new AccountExtensionAllVersions
                {
                    Name = accountExtension.Name,
                    Description = accountExtension.Description,
                    SegmentModel0Code = accountExtension.Segment0?.Code ?? "",
                    SegmentModel1Code = accountExtension.Segment1?.Code ?? "",
                    SegmentModel2Code = accountExtension.Segment2?.Code ?? "",
                    SegmentModel3Code = accountExtension.Segment3?.Code ?? "",
                    SegmentModel4Code = accountExtension.Segment4?.Code ?? "",
                    SegmentModel5Code = accountExtension.Segment5?.Code ?? "",
                    SegmentModel6Code = accountExtension.Segment6?.Code ?? "",
                    SegmentModel7Code = accountExtension.Segment7?.Code ?? "",
                    SegmentModel8Code = accountExtension.Segment8?.Code ?? "",
                    SegmentModel9Code = accountExtension.Segment9?.Code ?? "",

                   

                    SegmentModel0Guid = (accountExtension.Segment0?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment0?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment0?.InternalBreakDownNumber.ToString().ToUpper() : ""),
                    SegmentModel1Guid = (accountExtension.Segment1?.NodeGuid ?? Guid.Empty).ToString().ToUpper()+ ((accountExtension.Segment1?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment1?.InternalBreakDownNumber.ToString().ToUpper() : ""),
                    SegmentModel2Guid = (accountExtension.Segment2?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment2?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment2?.InternalBreakDownNumber.ToString().ToUpper() : ""),
                    SegmentModel3Guid = (accountExtension.Segment3?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment3?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment3?.InternalBreakDownNumber.ToString().ToUpper() : ""),
                    SegmentModel4Guid = (accountExtension.Segment4?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment4?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment4?.InternalBreakDownNumber.ToString().ToUpper() : ""),
                    SegmentModel5Guid = (accountExtension.Segment5?.NodeGuid ?? Guid.Empty).ToString().ToUpper() + ((accountExtension.Segment5?.InternalBreakDownNumber ?? 0) > 0 ? "-" + accountExtension.Segment5?.InternalBreakDownNumber.ToString().ToUpper() : ""),

                    SCOAVersion = accountExtension.SCOAVersion,
                    Active = true
                };

                return accountExtensionAllVersions;
            }
        }


        /// <summary>
        /// Accepts 0 to 9 and throws ArgumentOutOfRangeException for any other number.
        /// </summary>
        public string GetSegmentCodeBySegmentNumber(int segmentNumber)
        {
            switch(segmentNumber)
            {
                case 0:
                    return SegmentModel0Code;
                case 1:
                    return SegmentModel1Code;
                case 2:
                    return SegmentModel2Code;
                case 3:
                    return SegmentModel3Code;
                case 4:
                    return SegmentModel4Code;
                case 5:
                    return SegmentModel5Code;
                case 6:
                    return SegmentModel6Code;
                case 7:
                    return SegmentModel7Code;
                case 8:
                    return SegmentModel8Code;
                case 9:
                    return SegmentModel9Code;
                default:
                    throw new ArgumentOutOfRangeException(nameof(segmentNumber));
            }
        }

        /// <summary>
        /// Only segments 0 to 6 have model properties, so any value outside 0 to 6 throws.
        /// </summary>
        public SegmentModel GetSegmentModel(int i)
        {
            switch (i)
            {
                case 0: return this.Segment0;
                case 1: return this.Segment1;
                case 2: return this.Segment2;
                case 3: return this.Segment3;
                case 4: return this.Segment4;
                case 5: return this.Segment5;
                case 6: return this.Segment6;
                default:
                    throw new ArgumentOutOfRangeException(nameof(i));
            }
        }

        /// <summary>
        /// Set only through SetNewAccountExtensionIndication; when true, Validate no longer
        /// requires an AccountExtensionId.
        /// </summary>
        private bool belongsToNewAccountExtension;
        public void SetNewAccountExtensionIndication(bool isNew)
        {
            belongsToNewAccountExtension = isNew;
        }



        #region Validation

        /// <summary>
        /// Runs every check and yields one result for each rule that fails, so a single object can
        /// produce several messages. The mandatory-segment check uses this object's core, and the
        /// duplicate checks are done by the helper against this object.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (!AccountExtensionAllVersionsHelper.AreAllMandatorySegmentsFilledIn(this, core))
            {
                yield return new ValidationResult("Not all segments have been filled in");
            }

            if (AccountExtensionId < 1 && !belongsToNewAccountExtension)
            {
                yield return new ValidationResult("No account extension id has been specified for this all versions object");
            }

            if (AccountExtensionAllVersionsHelper.NameAlreadyExists(this))
            {
                yield return new ValidationResult("An account extension all versions object with name " + this.Name + " already exists");
            }

            if (AccountExtensionAllVersionsHelper.SegmentCodeCombinationExists(this))
            {
                yield return new ValidationResult("An account extension all versions object with the specified segment code combination already exists");
            }

            if (AccountExtensionAllVersionsHelper.SegmentGuidCombinationExists(this))
            {
                yield return new ValidationResult("An account extension all versions object with the specified segment guid combination already exists");
            }

        }

        /// <summary>
        /// True when any of segments 0 to 6 is null, empty or whitespace; segments 7 to 9 are not
        /// checked.
        /// </summary>
        public bool NotAllSegmentsAreFilledIn()
        {
            return String.IsNullOrWhiteSpace(SegmentModel0Code) ||
                String.IsNullOrWhiteSpace(SegmentModel1Code) ||
                String.IsNullOrWhiteSpace(SegmentModel2Code) ||
                String.IsNullOrWhiteSpace(SegmentModel3Code) ||
                String.IsNullOrWhiteSpace(SegmentModel4Code) ||
                String.IsNullOrWhiteSpace(SegmentModel5Code) ||
                String.IsNullOrWhiteSpace(SegmentModel6Code);
        }

        #endregion
    }
}
