using ElriDex;
using ElriDex.Models;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BudgetModule.BLL.Models.Budgeting
{
    /// <summary>
    /// A segment as it stands in one SCOA version, with the SCOA chart details (prefix, short
    /// code and the descriptions per level) that account types and reporting fields are built
    /// from. Code and SCOAVersion identify it.
    /// </summary>
    [Audit]
    public class SegmentModelAllVersions : DataAwareObject, IValidatable
    {
        public SegmentModelAllVersions() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public SegmentModelAllVersions(LordenixCore core) : base(core) { }

        public string Code { get; set; }
        public string Description { get; set; }
        public Guid NodeGuid { get; set; }
        public int InternalBreakDownNumber { get; set; }
        public long BreakDownSegmentParentId { get; set; }
        public Guid BreakDownSegmentParentGuid { get; set; }
        public int SCOAVersion { get; set; }
        public bool Active { get; set; }
        public string SCOAFile { get; set; }
        public string AccountNumber { get; set; }
        public string AccountNumberPrefix { get; set; }
        public string ShortCode { get; set; }
        public string SCOAAccount { get; set; }
        public string ShortDesc0 { get; set; }
        public string ShortDesc1 { get; set; }
        public string ShortDesc2 { get; set; }
        public string ShortDesc3 { get; set; }
        public string ShortDesc4 { get; set; }
        public string ShortDescription { get; set; }

        /// <summary>
        /// Returns the stored row for the code and SCOA version, or null when there is none.
        /// </summary>
        public SegmentModelAllVersions LoadFromCodeAndScoaVersion(string code, int scoaVersion)
        {
            return GetList<SegmentModelAllVersions>(new Dictionary<string, object>
            {
                { nameof(Code), code },
                { nameof(SCOAVersion), scoaVersion }
            }).FirstOrDefault();
        }

        /// <summary>
        /// Copies the fields shared with the segment model; the SCOA details are left to
        /// LoadSCOADetails.
        /// </summary>
        public SegmentModelAllVersions LoadFromSegmentModel(SegmentModel segmentModel)
        {
            Code = segmentModel.Code;
            Description = segmentModel.Description;
            NodeGuid = segmentModel.NodeGuid;
            InternalBreakDownNumber = segmentModel.InternalBreakDownNumber;
            BreakDownSegmentParentId = segmentModel.BreakDownSegmentParentId;
            BreakDownSegmentParentGuid = segmentModel.BreakDownSegmentParentGuid;
            SCOAVersion = segmentModel.SCOAVersion;
            SCOAFile = segmentModel.SCOAFile;
            AccountNumber = segmentModel.AccountNumber;
            SCOAAccount = segmentModel.SCOAAccount;
            return this;
        }

        /// <summary>
        /// Reads the prefix, short code and descriptions from the SCOA chart row of NodeGuid in
        /// this version; without such a row they stay as they are.
        /// </summary>
        public void LoadSCOADetails()
        {
            var row = new ScoaDatabaseHelper(core).GetScoaAccountDetails(NodeGuid, SCOAVersion);
            if (row == null)
            {
                return;
            }

            AccountNumberPrefix = row.FieldOrDefault<string>(nameof(AccountNumberPrefix));
            ShortCode = row.FieldOrDefault<string>(nameof(ShortCode));
            ShortDesc0 = row.FieldOrDefault<string>(nameof(ShortDesc0));
            ShortDesc1 = row.FieldOrDefault<string>(nameof(ShortDesc1));
            ShortDesc2 = row.FieldOrDefault<string>(nameof(ShortDesc2));
            ShortDesc3 = row.FieldOrDefault<string>(nameof(ShortDesc3));
            ShortDesc4 = row.FieldOrDefault<string>(nameof(ShortDesc4));
            ShortDescription = row.FieldOrDefault<string>(nameof(ShortDescription));
        }

        public ErrorCollection GetValidationErrors()
        {
            ValidationContext context = new ValidationContext(this);
            List<ValidationResult> validationResult = new List<ValidationResult>();
            Validator.TryValidateObject(this, context, validationResult, true);

            return new ErrorCollection(validationResult);
        }
    }
}
