/*
 * Holds an account record that links to an SDBIP or an opening balance and to up to ten segment
 * models, and checks itself before saving. Sdbip and OpeningBalance load their object by id on
 * demand and cache it. The ten Segment properties only return what was set or loaded, so run
 * LoadSegments or CheckSegmentsAreLoaded before reading them. Assigning any linked object also
 * writes its ID, or 0 for null, into the matching id property. Validate reports each failed rule,
 * calling AccountExtensionHelper for the function segment, uniqueness and mandatory-segment
 * checks.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class AccountExtension : DataAwareObject, IValidatableObject
    {
        [JsonIgnore]
        private Sdbip sdbip;
        [JsonIgnore]
        private OpeningBalance openingBalance;
        /// <summary>
        /// segment0 to segment9 back Segment0 to Segment9 and are filled only by those setters or
        /// by LoadSegments.
        /// </summary>
        [JsonIgnore]
        private SegmentModel segment0;
        [JsonIgnore]
        private SegmentModel segment1;
        [JsonIgnore]
        private SegmentModel segment2;
        [JsonIgnore]
        private SegmentModel segment3;
        [JsonIgnore]
        private SegmentModel segment4;
        [JsonIgnore]
        private SegmentModel segment5;
        [JsonIgnore]
        private SegmentModel segment6;
        [JsonIgnore]
        private SegmentModel segment7;
        [JsonIgnore]
        private SegmentModel segment8;
        [JsonIgnore]
        private SegmentModel segment9;

        public AccountExtension(LordenixCore core) : base(core)
        {
        }

        public AccountExtension() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public int ContraAccountId { get; set; }
        [Immutable]
        public long SdbipId { get; set; }
        /// <summary>
        /// Reports what the account is linked to, and the SDBIP wins when both ids are set. For
        /// example, SdbipId 5 whose SDBIP has code X gives "SDBIP - X", and neither link gives an
        /// empty string. Any exception thrown while loading either object is caught and turned into
        /// "Account not mapped".
        /// </summary>
        [IgnoreProperty]
        public string ObjectCode
        {

            get
            {
                try
                {
                    if (Sdbip != null)
                    {
                        return $"SDBIP - {Sdbip.Code}";
                    }
                    else if (OpeningBalance != null)
                    {
                        return "Opening balance - " + OpeningBalance.Code;
                    }

                    return string.Empty;
                }
                catch
                {
                    return "Account not mapped";
                }

            }
        }

        /// <summary>
        /// Reloads by SdbipId whenever the cache is null or holds a different ID, so changing
        /// SdbipId directly takes effect on the next read. With SdbipId 0 or less it returns
        /// whatever was last assigned, which lets an object with ID 0 be set and read back.
        /// </summary>
        [IgnoreProperty]
        [JsonIgnore]
        public Sdbip Sdbip
        {
            get
            {
                if (SdbipId > 0)
                {
                    if (sdbip != null && sdbip.ID == SdbipId)
                        return sdbip;

                    sdbip = new Sdbip().LoadById(SdbipId);
                    return sdbip;
                }

                return sdbip;
            }
            set
            {
                SdbipId = value?.ID ?? 0;
                sdbip = value;
            }
        }

        public long OpeningBalanceId { get; set; }
        /// <summary>
        /// Uses the same caching rule as Sdbip, keyed on OpeningBalanceId.
        /// </summary>
        [IgnoreProperty]
        [JsonIgnore]
        public OpeningBalance OpeningBalance
        {
            get
            {
                if (OpeningBalanceId > 0)
                {
                    if (openingBalance != null && openingBalance.ID == OpeningBalanceId)
                        return openingBalance;

                    openingBalance = new OpeningBalance().LoadById(OpeningBalanceId);
                    return openingBalance;
                }

                return openingBalance;
            }
            set
            {
                OpeningBalanceId = value?.ID ?? 0;
                openingBalance = value;
            }
        }

        /// <summary>
        /// Validate treats any non-empty list as an invalid account, and treats null and an empty
        /// list alike.
        /// </summary>
        [IgnoreProperty]
        public List<string> ValidationMessages { get; set; }

        public Enums.Enums.AccountStatus Status { get; set; }
        /// <summary>
        /// A new object has SCOAVersion 0, which fails this range check whenever attribute
        /// validation runs.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "No SCOA version has been selected")]
        public int SCOAVersion { get; set; }
        public int AccountId { get; set; }
        public string Name { get; set; }
        public int AccountType { get; set; }
        
        /// <summary>
        /// Queries the database on every read, with no cache, through the fetched core rather than
        /// LinkedLordenixCore. The AccountType is passed as a parameter.
        /// </summary>
        public string AccountTypeDescription
        {
            get
            {
                return ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<string>(
                    "select cAccountTypeDescription from _etblGLAccountTypes where idGLAccountType = @AccTypeId", new Dictionary<string, dynamic> { { "@AccTypeId", AccountType } });
            }
        }
        public int ReportCategory { get; set; }
        /// <summary>
        /// Uses the same uncached lookup as AccountTypeDescription, returning cCode for
        /// ReportCategory.
        /// </summary>
        public string ReportCategoryDescription
        {
            get
            {
                return ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<string>(
                    "select cCode from _etblGLReportCategory where idReportCategory = @RepCatId", new Dictionary<string, dynamic> { { "@RepCatId", ReportCategory } });
            }
        }
        public string IudfMappingCode { get; set; }
        public string IudfMappingDescription { get; set; }
        public string MtsfMappingCode { get; set; }
        public string MtsfMappingDescription { get; set; }
        public string Description { get; set; }
        public string OldAccount { get; set; }
        public string OldDescription { get; set; }
        public decimal OldBudget { get; set; }
        [IgnoreProperty]
        public long AccountExtensionImportId { get; set; }

        public long SegmentModel0Id { get; set; }


        /// <summary>
        /// Unlike Sdbip, this getter never loads anything. It returns null until the setter or
        /// LoadSegments fills segment0, even when SegmentModel0Id is set.
        /// </summary>
        [IgnoreProperty]
        public SegmentModel Segment0
        {
            get
            {
                return segment0;
            }
            set
            {
                SegmentModel0Id = value?.ID ?? 0;
                segment0 = value;
            }
        }

        /// <summary>
        /// Segment1 to Segment9 repeat the Segment0 pattern, each with its own id and backing
        /// field.
        /// </summary>
        public long SegmentModel1Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment1
        {
            get
            {
                return segment1;
            }
            set
            {
                SegmentModel1Id = value?.ID ?? 0;
                segment1 = value;
            }
        }

        public long SegmentModel2Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment2
        {
            get
            {
                return segment2;
            }
            set
            {
                SegmentModel2Id = value?.ID ?? 0;
                segment2 = value;
            }
        }

        public long SegmentModel3Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment3
        {
            get
            {
                return segment3;
            }
            set
            {
                SegmentModel3Id = value?.ID ?? 0;
                segment3 = value;
            }
        }

        public long SegmentModel4Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment4
        {
            get
            {
                return segment4;
            }
            set
            {
                SegmentModel4Id = value?.ID ?? 0;
                segment4 = value;
            }
        }

        public long SegmentModel5Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment5
        {
            get
            {
                return segment5;
            }
            set
            {
                SegmentModel5Id = value?.ID ?? 0;
                segment5 = value;
            }
        }

        public long SegmentModel6Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment6
        {
            get
            {
                return segment6;
            }
            set
            {
                SegmentModel6Id = value?.ID ?? 0;
                segment6 = value;
            }
        }

        public long SegmentModel7Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment7
        {
            get
            {
                return segment7;
            }
            set
            {
                SegmentModel7Id = value?.ID ?? 0;
                segment7 = value;
            }
        }

        public long SegmentModel8Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment8
        {
            get
            {
                return segment8;
            }
            set
            {
                SegmentModel8Id = value?.ID ?? 0;
                segment8 = value;
            }
        }

        public long SegmentModel9Id { get; set; }

        [IgnoreProperty]
        public SegmentModel Segment9
        {
            get
            {
                return segment9;
            }
            set
            {
                SegmentModel9Id = value?.ID ?? 0;
                segment9 = value;
            }
        }

        /// <summary>
        /// Returns the passed segment when its ID already matches. Otherwise it builds a new
        /// SegmentModel on this object's core and loads it by id. An id of 0 or less returns the
        /// passed segment unchanged. The parameter is a copy of the reference, so the caller must
        /// store the return value, as LoadSegments does.
        /// </summary>
        private SegmentModel LoadSegment(long SegmentModelId, SegmentModel segment)
        {
            if (SegmentModelId > 0)
            {
                if (segment != null && segment.ID == SegmentModelId)
                    return segment;

                segment = new SegmentModel(core);
                segment.Load(SegmentModelId);
            }

            return segment;
        }

        /// <summary>
        /// Always has ten entries in segment order, with null for each segment not yet set or
        /// loaded. It reads through the getters, so it triggers no loading.
        /// </summary>
        [IgnoreProperty]
        [JsonIgnore]
        public List<SegmentModel> SegmentList
        {
            get
            {
                return new List<SegmentModel>
                {
                    Segment0,Segment1,Segment2,Segment3,Segment4,Segment5,Segment6,Segment7,Segment8,Segment9
                };
            }
        }

        /// <summary>
        /// Uses Segment0 alone as the sign that loading happened, so a set Segment0 skips loading
        /// the other nine. When SegmentModel0Id is 0, Segment0 stays null after loading, so every
        /// call runs LoadSegments again. Segments whose ID already matches come back from the
        /// cache.
        /// </summary>
        public void CheckSegmentsAreLoaded()
        {
            if (Segment0 == null)
            {
                LoadSegments();
            }
        }

        /// <summary>
        /// Parallel.Invoke returns only after all ten delegates finish, and each delegate writes a
        /// different field. If any load throws, the exceptions surface together as an
        /// AggregateException after the delegates have run.
        /// </summary>
        public void LoadSegments()
        {
            System.Threading.Tasks.Parallel.Invoke
                (
                () =>
                {
                    segment0 = LoadSegment(SegmentModel0Id, segment0);
                },
                () =>
                {
                    segment1 = LoadSegment(SegmentModel1Id, segment1);
                },
                () =>
                {
                    segment2 = LoadSegment(SegmentModel2Id, segment2);
                },
                () =>
                {
                    segment3 = LoadSegment(SegmentModel3Id, segment3);
                },
                () =>
                {
                    segment4 = LoadSegment(SegmentModel4Id, segment4);
                },
                () =>
                {
                    segment5 = LoadSegment(SegmentModel5Id, segment5);
                },
                () =>
                {
                    segment6 = LoadSegment(SegmentModel6Id, segment6);
                },
                () =>
                {
                    segment7 = LoadSegment(SegmentModel7Id, segment7);
                },
                () =>
                {
                    segment8 = LoadSegment(SegmentModel8Id, segment8);
                },
                () =>
                {
                    segment9 = LoadSegment(SegmentModel9Id, segment9);
                });
        }

        /// <summary>
        /// Runs as an iterator, so no check executes until the results are enumerated, and every
        /// failing rule is yielded rather than stopping at the first. Example: a stored account (ID
        /// &gt; 0) with status InUse yields both the in-use result and the editing-status result.
        /// New accounts skip the editing-status rule.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (!new AccountExtensionHelper(LinkedLordenixCore).IsFunctionSegmentValid(this))
            {
                yield return new ValidationResult("The function segment is not allowed");
            }
            if (ValidationMessages != null && ValidationMessages.Any())
            {
                yield return new ValidationResult("This account is invalid");
            }
            if (Status == Enums.Enums.AccountStatus.InUse)
            {
                yield return new ValidationResult($"This account is already inuse");
            }
            if (!new AccountExtensionHelper(LinkedLordenixCore).IsAccountUnique(this))
            {
                yield return new ValidationResult($"Cannot save account {Name} because the segment combination already exists in the database");
            }
            if (ID > 0 && Status != Enums.Enums.AccountStatus.Saved && Status != Enums.Enums.AccountStatus.ReOpened)
            {
                yield return new ValidationResult($"Account editing is only allowed when account has status Saved or ReOpened.");
            }
            if (!new AccountExtensionHelper(LinkedLordenixCore).AreAllMandatorySegmentsFilledIn(this))
            {
                yield return new ValidationResult("Not all mandatory segments have been filled in");
            }
        }

    }
}
