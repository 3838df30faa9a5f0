/*
 * Represents one SDBIP line item as a persisted data-aware record, holding its plan text,
 * foreign-key ids and period, and exposing related records through properties that load on demand.
 * Each lookup property pairs an id with a cached object: setting the object writes its ID into the
 * id, and reading loads again when the cache is empty or holds a different ID. TotalBudget and
 * Goals query the goals table by this record's ID and keep the first result for the object's
 * lifetime. Validate checks the year range against itself and, for saved records, against the
 * years its goals already use.
 */
using ElriDex.Enums;
using ElriDex.EvoflowModule;
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.IDP;
using Evoflow;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class Sdbip : DataAwareObject, IValidatableObject, IHasWorkflow
    {
        /// <summary>
        /// Null until TotalBudget is first read; after that the stored sum is returned without
        /// querying again, so goals changed later on the same object are not reflected.
        /// </summary>
        private decimal? totalBudget;
        [JsonIgnore]
        private ScoaVersions scoa;
        private IEnumerable<SdbipGoals> goals;
        [JsonIgnore]
        private Idp idp;
        [JsonIgnore]
        private StrategicObjective strategicObjective;
        [JsonIgnore]
        private Department responsibleDepartment;
        [JsonIgnore]
        private B2B b2B;
        [JsonIgnore]
        private Area area;

        /// <summary>
        /// Gets its core from the shared CoreFetcher delegate, for code that creates models without
        /// passing one.
        /// </summary>
        public Sdbip() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke()) { }

        public Sdbip(LordenixCore core) : base(core)
        {
        }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Activity { get; set; }
        public string ExpectedOutcome { get; set; }
        public string PerformanceMeasure { get; set; }
        public string UOM { get; set; }
        public string ExternalReference { get; set; }
        /// <summary>
        /// Each Range from 1 treats an id of 0 as not chosen, so unset lookups fail validation with
        /// the given message.
        /// </summary>
        [Range(1, long.MaxValue, ErrorMessage = "No strategic objective has been specified")]
        public long StrategicObjectiveId { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No responsible department has been specified")]
        public long ResponsibleDepartmentId { get; set; }
        /// <summary>
        /// Loads the department afresh on every read, without using the responsibleDepartment
        /// cache, and gives an empty string when the id matches no row.
        /// </summary>
        [IgnoreProperty]
        public string ResponsibleDepartmentCode => new Department(LinkedLordenixCore).LoadById<Department>(ResponsibleDepartmentId)?.Code ?? string.Empty;

        [Range(1, long.MaxValue, ErrorMessage = "No B2B has been specified")]
        public long B2BId { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No Area has been specified")]
        public long AreaId { get; set; }

        [Range(1, long.MaxValue, ErrorMessage = "No Period has been specified")]
        public int PeriodYearFromId { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No Period has been specified")]
        public int PeriodYearToId { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No Iudf has been specified")]
        public long IudfId { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No Mtsf has been specified")]
        public long MtsfId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Runs the capital-project check against the database on each read; the result is not
        /// stored.
        /// </summary>
        [IgnoreProperty]
        public bool GpsRequired => new SegmentHelper(LinkedLordenixCore).HasCapitalProject(ID);
        public DateTime PeriodFrom { get; set; }
        public DateTime PeriodTo { get; set; }

        /// <summary>
        /// Reads CurrentBudgetYear from the settings table and sums EstimatedCost of this record's
        /// goals for that year and the next two; with CurrentBudgetYear 7 it adds goals with YearId
        /// 7, 8 and 9, and COALESCE gives 0 when there are none.
        /// </summary>
        public decimal TotalBudget => totalBudget ?? (decimal)(totalBudget = LinkedLordenixCore.Database.RunScalar<decimal>(@"DECLARE @CurrentYear INT = ( SELECT CAST(Value AS INT) FROM _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentBudgetYear')
						SELECT COALESCE(SUM(EstimatedCost), 0) FROM " + new SdbipGoals(LinkedLordenixCore).TableName + @"
						WHERE YearId >= @CurrentYear AND YearId <= @CurrentYear + 2 AND SdbipId = @SdbipId", new Dictionary<string, object> { { "@SdbipId", ID } }));

        public int SCOAVersion { get; set; }

        /// <summary>
        /// Finds if the SDBIP is being approved.
        /// </summary>
        [IgnoreProperty]
        public bool AreAccountsBeingApproved => FlowStatus.IsObjectBeingApproved((int)ID, (int)(Enums.Enums.WorkflowCategories.Budgets), LinkedLordenixCore.Database);
        /// <summary>
        /// Reading this loads the strategic objective when needed; the result is 0 when
        /// StrategicObjectiveId is 0 or less.
        /// </summary>
        [IgnoreProperty]
        public long KpaId => StrategicObjective?.KpaId ?? 0L;

        [IgnoreProperty]
        public ScoaVersions SCOA
        {
            get
            {
                // Reloads when the version number changes, so setting SCOAVersion directly is
                // enough to switch the cached SCOA; a version of 0 returns whatever was cached.
                if (SCOAVersion > 0 && (scoa == null || scoa.InternalVersion != SCOAVersion))
                    scoa = new ScoaDatabaseHelper(LinkedLordenixCore).GetScoaVersionByInternalVersion(SCOAVersion);
                return scoa;
            }
            set
            {
                // Keeps SCOAVersion in step with the object; null clears it to 0.
                SCOAVersion = value?.InternalVersion ?? 0;
                scoa = value;
            }
        }

        [IgnoreProperty]
        public IEnumerable<SdbipGoals> Goals
        {
            get
            {
                // Loaded once, ordered by YearId, using the ID current at first read; assigning
                // Goals replaces the cache without touching the database.
                return goals ?? (goals = new SdbipGoals(LinkedLordenixCore).GetList<SdbipGoals>(new Dictionary<string, object> { { "SdbipId", ID } }).OrderBy(g => g.YearId));
            }
            set => goals = value;
        }
        [IgnoreProperty]
        public List<AccountExtension> Accounts { get; set; }
        public long IdpId { get; set; }
        [IgnoreProperty]
        [JsonIgnore]
        public Idp Idp
        {
            get
            {
                // Same pattern as the other lookups below: with no id the cached field is returned
                // as is, and a load happens only when the cache is empty or holds a different ID.
                if (IdpId <= 0 || (idp != null && idp.ID == IdpId)) return idp;

                idp = new Idp(LinkedLordenixCore);
                idp.Load(IdpId);
                return idp;
            }
            set
            {
                // Setting the object also sets IdpId, so the two agree after assignment; null sets
                // the id to 0.
                IdpId = value?.ID ?? 0;
                idp = value;
            }
        }
        [IgnoreProperty]
        [JsonIgnore]
        public StrategicObjective StrategicObjective
        {
            get
            {
                if (StrategicObjectiveId <= 0 || (strategicObjective != null && strategicObjective.ID == StrategicObjectiveId)) return strategicObjective;

                strategicObjective = new StrategicObjective(LinkedLordenixCore);
                strategicObjective.Load(StrategicObjectiveId);
                return strategicObjective;
            }
            set
            {
                StrategicObjectiveId = value?.ID ?? 0;
                strategicObjective = value;
            }
        }
        [IgnoreProperty]
        [JsonIgnore]
        public Department ResponsibleDepartment
        {
            get
            {
                if (ResponsibleDepartmentId <= 0 || (responsibleDepartment != null && responsibleDepartment.ID == ResponsibleDepartmentId)) return responsibleDepartment;

                responsibleDepartment = new Department(LinkedLordenixCore);
                responsibleDepartment.Load(ResponsibleDepartmentId);
                return responsibleDepartment;
            }
            set
            {
                ResponsibleDepartmentId = value?.ID ?? 0;
                responsibleDepartment = value;
            }
        }
        [IgnoreProperty]
        [JsonIgnore]
        public B2B B2B
        {
            get
            {
                if (B2BId <= 0 || (b2B != null && b2B.ID == B2BId)) return b2B;

                b2B = new B2B(LinkedLordenixCore);
                b2B.Load(B2BId);
                return b2B;
            }
            set
            {
                B2BId = value?.ID ?? 0;
                b2B = value;
            }
        }
        [IgnoreProperty]
        [JsonIgnore]
        public Area Area
        {
            get
            {
                if (AreaId <= 0 || (area != null && area.ID == AreaId)) return area;

                area = new Area(LinkedLordenixCore);
                area.Load(AreaId);
                return area;
            }
            set
            {
                AreaId = value?.ID ?? 0;
                area = value;
            }
        }
        public long WorkflowId { get; set; }
        public WorkflowStatus WorkflowStatus { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Equal years pass; only a from year later than the to year fails, and the error is
            // attached to both fields.
            if (PeriodYearFromId > PeriodYearToId)
                yield return new ValidationResult("The from year should be before the to year.", new[] { "PeriodYearFromId", "PeriodYearToId" });
            if (ID > 0)
            {
                // MIN and MAX return NULL when there are no goals, so they are read as 0 and a
                // from year of 0 means no goal limits the period.
                long minSdbipGoals = LinkedLordenixCore.Database.RunScalar<int>("SELECT COALESCE(MIN(YearId), 0) FROM " + new SdbipGoals(LinkedLordenixCore).TableName + " WHERE SdbipId = @SdbipId", new Dictionary<string, object> { { "@SdbipId", ID } });
                long maxSdbipGoals = LinkedLordenixCore.Database.RunScalar<int>("SELECT COALESCE(MAX(YearId), 0) FROM " + new SdbipGoals(LinkedLordenixCore).TableName + " WHERE SdbipId = @SdbipId", new Dictionary<string, object> { { "@SdbipId", ID } });
                // A goal year below the new from year means the period was moved past existing
                // goals; with goals in years 3 to 5, a from year of 4 fails here, and a to year of
                // 4 fails the next check since 5 > 4.
                if (minSdbipGoals > 0 && minSdbipGoals < PeriodYearFromId)
                    yield return new ValidationResult("It is not allowed to change the from year to a higher year", new[] { "PeriodYearFromId" });
                if (maxSdbipGoals > PeriodYearToId)
                    yield return new ValidationResult("It is not allowed to change the to year to an earlier year", new[] { "PeriodYearToId" });
            }
        }
    }
}
