/*
 * Builds per-KPI overviews of performance actuals for a PMS period. Each overview combines a KPI
 * with its header, classification, SDBIP, department, IDP data, ratings, optional budget and
 * expenditure figures, and the workflow statuses that apply to a viewing user. The public
 * GetOverview overloads pick KPIs with an actual in the period by SQL, then hand the KPI, header
 * and actual lists to LoadOverview. LoadOverview loads related tables in two parallel rounds and
 * builds one overview per KPI through the static Load helpers. GetSingleOverview reuses
 * LoadOverview for one actual, and GetDetails lists every actual of a KPI with its period, budget,
 * cost and rating data.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Http;

using Lordenix;
using ElriDex.UserModule.Models;
using ElriDex.UserModule.Services;
using Lordenix.Helpers;

using BudgetModule.BLL.Models;
using BudgetModule.BLL.Exceptions;

namespace BudgetModule.BLL.Services.PMS
{
    [Obfuscation(Exclude = true, Feature = "rename")]
    public class ActualOverviewService
    {
        /// <summary>
        /// Gives database access and is passed to every model and service this class creates.
        /// </summary>
        private readonly LordenixCore Core;
        /// <summary>
        /// Set by CompositionHelper.MefCompose inside LoadOverview, not by the constructor, so it
        /// holds nothing before that call.
        /// </summary>
        [Import(typeof(IUserService))]
        private IUserService userService;

        public ActualOverviewService(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Turns a batch into the user, year, period and department filters. For example, a batch
        /// with responsible person 7 and department 3, whose period belongs to year 2, becomes
        /// GetOverview(7, 2, periodId, 3) with getAll false.
        /// </summary>
        public async Task<IEnumerable<KpiActualOverview>> GetOverview(long batchId)
        {
            // Load batch
            var batch = new Batch().LoadById<Batch>(batchId);

            // Load period
            var period = new PmsPeriod().LoadById<PmsPeriod>(batch.PmsPeriodId);

            return await GetOverview(batch.ResponsiblePersonId, period.YearId, period.ID, batch.DepartmentId);
        }

        /// <summary>
        /// Selects the year's KPIs that have an actual in the period. It keeps only those of userId
        /// unless getAll is true, and only those of the header's department unless departmentId is
        /// 0. It then fetches their headers and only this period's actuals.
        /// </summary>
        public async Task<IEnumerable<KpiActualOverview>> GetOverview(long userId, long yearId, long periodId, long departmentId = 0, bool getAll = false)
        {
            // Get the kpis that have an actual and responsible person is userId
            string sql = $@"SELECT K.*
				FROM {new Kpi(Core).TableName} K
				LEFT JOIN {new KpiHeader(Core).TableName} KH ON K.KpiHeaderId = KH.ID
				WHERE K.YearId = @YearId AND K.ID IN (
					SELECT KpiId FROM {new KpiActual(Core).TableName} WHERE PmsPeriodId = @PeriodId
				)";

            if (!getAll)
            {
                // The user filter tests the KPI's own responsible person, not a header field.
                sql += " AND K.ResponsiblePersonId = @UserId";
            }

            if (departmentId != 0)
            {
                // The department lives on the joined header, so KPIs whose header is missing have
                // a null DepartmentId and are dropped by this condition.
                sql += $" AND KH.DepartmentId = @DepartmentId";
            }

            // All four parameters are sent every time; only those named in the built SQL have any
            // effect.
            var kpis = Core.Database.FillTable(sql, new Dictionary<string, object>() { { "YearId", yearId }, { "PeriodId", periodId }, { "DepartmentId", departmentId }, { "UserId", userId } })
                .DataTableToList<Kpi>();

            // Stops before the header and actual queries, which would otherwise get empty id
            // lists.
            if (!kpis.Any())
                return new List<KpiActualOverview>();

            var kpiHeaders = Core.Database.FillTable($@"SELECT KH.*
				FROM {new KpiHeader(Core).TableName} KH
				WHERE KH.ID IN (@KHIds)", new Dictionary<string, object>() { { "@KHIds", kpis.Select(k => k.KpiHeaderId).ToList() } })
                .DataTableToList<KpiHeader>();

            // Get KpiActuals
            var kpiActuals = Core.Database.FillTable(
                $@"SELECT *
				FROM {new KpiActual(Core).TableName}
				WHERE KpiId IN (@KpiIds) AND PmsPeriodId = @PmsPeriodId",
                new Dictionary<string, object>() { { "@KpiIds", kpis.Select(k => k.ID).ToList() }, { "@PmsPeriodId", periodId } })
                .DataTableToList<KpiActual>();

            var settings = new PmsSettings(Core);
            settings.Load();

            // The flag is true for every expenditure method except UserEntered; when true,
            // LoadOverview replaces each actual's budget and cost with figures from
            // KpiActualService.
            return await LoadOverview(userId, periodId, kpis, kpiHeaders, kpiActuals, settings.ActualExpenditureMethod != Enums.Enums.ActualExpenditureMethod.UserEntered);
        }

        /// <summary>
        /// Builds the overviews from lists the caller has already loaded. userId decides which
        /// statuses are added, and periodId picks the actual matched to each KPI. The result holds
        /// only KPIs that have an actual for periodId.
        /// </summary>
        private async Task<List<KpiActualOverview>> LoadOverview(long userId, long periodId, List<Kpi> kpis, List<KpiHeader> kpiHeaders, List<KpiActual> kpiActuals, bool externalCosts)
        {
            // Get related classes
            CompositionHelper.MefCompose(this);
            // userService is filled only by the composition on the line above; the full user list
            // turns each ResponsiblePersonId into a username.
            var users = userService.GetAll();

            var overviewList = new List<KpiActualOverview>();

            // Load classifications
            var taskKpiClassifications = Core.Database.FillTableAsync($@"SELECT *
					FROM {new KpiClassification(Core).TableName}
					WHERE ID IN (@KCIds)",
					new Dictionary<string, object>() { { "@KCIds", kpiHeaders.Select(kh => kh.KpiClassificationId).ToArray() } });
            // First round: classifications, departments, SDBIPs and periods depend only on the
            // headers and actuals, so they are queried at the same time.
            var taskDepartments = Core.Database.FillTableAsync($@"SELECT *
					FROM {new Department(Core).TableName}
					WHERE ID IN (@DIDs)",
					new Dictionary<string, object>() { { "@DIDs", kpiHeaders.Select(kh => kh.DepartmentId).ToArray() } });
            var taskSdbips = Core.Database.FillTableAsync($@"SELECT *
				FROM {new Sdbip(Core).TableName}
				WHERE ID IN (@SIDs)",
				new Dictionary<string, object>() { { "@SIDs", kpiHeaders.Select(kh => kh.SdbipId).ToArray() } });

            // Periods
            var taskPeriods = Core.Database.FillTableAsync($@"SELECT *
				FROM {new PmsPeriod(Core).TableName}
				WHERE ID IN (@SIDs)",
                new Dictionary<string, object>() { { "@SIDs", kpiActuals.Select(kh => kh.PmsPeriodId).ToArray() } });

            // This wait must finish first, because the second round builds its id lists from the
            // departments and SDBIPs read below.
            await Task.WhenAll(taskDepartments, taskKpiClassifications, taskSdbips, taskPeriods);

            var kpiClassifications = (await taskKpiClassifications).ToEnumerable<KpiClassification>(Core);
            var departments = (await taskDepartments).ToEnumerable<Department>(Core);
            var sdbips = (await taskSdbips).ToEnumerable<Sdbip>(Core);
            var periods = (await taskPeriods).ToEnumerable<PmsPeriod>(Core);

            // Load idp kpas, strategicObjectives
            var kpas = Core.Database.FillTableAsync($@"SELECT *
				FROM {new Kpa(Core).TableName}
				WHERE DepartmentId IN (@DIDs)",
				new Dictionary<string, object>() { { "@DIDs", departments.Select(d => d.ID).ToArray() } });
            // Strategic objectives, IDPs, B2Bs and areas are looked up by ids taken from the
            // SDBIPs. KPAs, queried just above, are looked up by department id instead.
            var strategicObjectives = Core.Database.FillTableAsync($@"SELECT *
				FROM {new StrategicObjective(Core).TableName}
				WHERE ID IN (@SIDs)",
				new Dictionary<string, object>() { { "@SIDs", sdbips.Select(s => s.StrategicObjectiveId).ToArray() } });
            var idps = Core.Database.FillTableAsync($@"SELECT *
				FROM {new Idp(Core).TableName}
				WHERE ID IN (@IdpIDs)",
				new Dictionary<string, object>() { { "@IdpIDs", sdbips.Select(s => s.IdpId).ToArray() } });
            var b2Bs = Core.Database.FillTableAsync($@"SELECT *
				FROM {new B2B(Core).TableName}
				WHERE ID IN (@b2bIDs)",
				new Dictionary<string, object>() { { "@b2bIDs", sdbips.Select(s => s.B2BId).ToArray() } });
            var areas = Core.Database.FillTableAsync($@"SELECT *
				FROM {new Area(Core).TableName}
				WHERE ID IN (@AIDs)",
				new Dictionary<string, object>() { { "@AIDs", sdbips.Select(s => s.AreaId).ToArray() } });

            await Task.WhenAll(kpas, strategicObjectives, idps, b2Bs, areas);

            var kpasModels = (await kpas).ToEnumerable<Kpa>(Core);
            var strategicObjectivesModels = (await strategicObjectives).ToEnumerable<StrategicObjective>(Core);
            var idpsModels = (await idps).ToEnumerable<Idp>(Core);
            var b2BsModels = (await b2Bs).ToEnumerable<B2B>(Core);
            var areasModels = (await areas).ToEnumerable<Area>(Core);

            // The order of steps matters. LoadKpiInformation sets Sdbip, which the next two
            // helpers read, and LoadRelatedClasses sets Actual and PmsPeriod, which every later
            // step uses.
            foreach (var kpi in kpis)
            {
                var overview = new KpiActualOverview();

                KpiHeader kpiHeader = LoadKpiInformation(kpiHeaders, kpiClassifications, sdbips, kpi, ref overview);
                overview = LoadRelatedClasses(periodId, kpiActuals, users, periods, strategicObjectivesModels, kpi, overview);

                overview = LoadIdpInformation(departments, kpasModels, idpsModels, b2BsModels, areasModels, overview, kpiHeader);

                // A KPI with no actual for periodId gets no budget, ratings or statuses and is
                // left out of the list.
                if (overview.Actual != null)
                {
                    if (externalCosts)
                    {
                        LoadBudgetAndExpenditure(ref overview, overview.Actual.ID);
                    }

                    // Load ratings
                    LoadRatings(ref overview, overview.Actual.ID);

                    // Load batch
                    overview.ActualBatch = new Batch(Core).MakeBatch(Enums.Enums.BatchType.Actual, overview.PmsPeriod.ID, kpi.ResponsiblePersonId, kpiHeader.DepartmentId);

                    // Reads the PmsPeriod flags and Department.ID set by the earlier helpers.
                    overview = LoadStatuses(userId, kpi, overview);

                    overviewList.Add(overview);
                }
            }

            return overviewList;
        }

        /// <summary>
        /// Decides which statuses the viewing user sees. If the user is the responsible person, or
        /// someone who delegated KPI work to them, the actual and PoE statuses come first, plus an
        /// own-rating status when the period requires one. A panel-rating status can follow only
        /// when no own-rating status was added.
        /// </summary>
        private KpiActualOverview LoadStatuses(long userId, BudgetModule.BLL.Models.PMS.Kpi kpi, KpiActualOverview overview)
        {
            var userIds = GetUsersWhoDelgatedWorkToUser(userId);

            // Add statuses
            overview.Statuses = new List<Enums.Enums.ActualsStatus>();
            // Set when own-rating statuses are added, so that the same actual never gets both own
            // and panel rating statuses.
            bool ownRatingStatusAdded = false;

            if (kpi.ResponsiblePersonId == userId || userIds.Contains(kpi.ResponsiblePersonId))
            {
                LoadActualStatuses(ref overview);

                if (overview.PmsPeriod.OwnRatingRequired)
                {
                    ownRatingStatusAdded = true;
                    LoadRatingStatuses(userId, ref overview);
                }
            }

            // Example: the responsible user, in a period where OwnRatingRequired is false and
            // PanelRatingRequired is true, who also sits on the department's panel, gets the
            // actual and PoE statuses plus a panel status.
            if (overview.PmsPeriod.PanelRatingRequired && !ownRatingStatusAdded)
            {
                var panelIds = new KpiPanel(Core).GetPanelUserIdsByDepartmentId(overview.Department.ID);
                if (panelIds.Contains(userId) || panelIds.Intersect(userIds).Any())
                {
                    LoadPanelRatingStatuses(userId, ref overview);
                }
            }

            return overview;
        }

        /// <summary>
        /// Needs overview.Sdbip to be set first. ResponsiblePerson becomes an empty string when no
        /// user has a matching ID.
        /// </summary>
        private static KpiActualOverview LoadRelatedClasses(long periodId, List<KpiActual> kpiActuals, IEnumerable<ElriDex.UserModule.Models.IUser> users, IEnumerable<PmsPeriod> periods, IEnumerable<StrategicObjective> strategicObjectives, Kpi kpi, KpiActualOverview overview)
        {
            overview.ResponsiblePerson = users.FirstOrDefault(u => u.ID == kpi.ResponsiblePersonId)?.Username ?? "";

            overview.StrategicObjective = overview.Sdbip == null ? null : strategicObjectives.FirstOrDefault(so => so.ID == overview.Sdbip.StrategicObjectiveId);

            overview.Actual = kpiActuals.FirstOrDefault(ka => ka.KpiId == kpi.ID && ka.PmsPeriodId == periodId);
            // PmsPeriod stays null when the KPI has no actual for the period.
            overview.PmsPeriod = overview.Actual == null ? null : periods.FirstOrDefault(p => p.ID == overview.Actual.PmsPeriodId);
            return overview;
        }

        /// <summary>
        /// Copies the header and KPI fields into the overview and returns the matched header for
        /// later steps. Classification and Sdbip are null when their ids are not in the loaded
        /// lists.
        /// </summary>
        private static KpiHeader LoadKpiInformation(List<KpiHeader> kpiHeaders, IEnumerable<KpiClassification> kpiClassifications, IEnumerable<Sdbip> sdbips, Kpi kpi, ref KpiActualOverview overview)
        {
            var kpiHeader = kpiHeaders.FirstOrDefault(kh => kh.ID == kpi.KpiHeaderId);

            overview.KpiId = kpi.ID;
            overview.IdpReferenceNo = kpiHeader.IdpReferenceNo;
            overview.Name = kpiHeader.Name;
            overview.Description = kpiHeader.Description;
            overview.UnitOfMeasure = kpiHeader.UnitOfMeasure;
            overview.CalcMethod = kpiHeader.CalcMethod;
            overview.ValueType = kpiHeader.ValueType;
            overview.Demand = kpi.Demand;
            overview.Baseline = kpi.Baseline;
            overview.Backlog = kpi.Backlog;
            overview.AnnualTarget = kpi.AnnualTarget;
            overview.PortfolioOfEvidence = kpi.PortfolioOfEvidence;

            overview.Classification = kpiClassifications.FirstOrDefault(kc => kc.ID == kpiHeader.KpiClassificationId);
            overview.Sdbip = sdbips.FirstOrDefault(s => s.ID == kpiHeader.SdbipId);
            return kpiHeader;
        }

        /// <summary>
        /// Kpa is the first KPA of the department, not one matched by id. Idp, B2b and Area stay
        /// null when no SDBIP was matched.
        /// </summary>
        private static KpiActualOverview LoadIdpInformation(IEnumerable<Department> departments, IEnumerable<Kpa> kpas, IEnumerable<Idp> idps, IEnumerable<B2B> b2Bs, IEnumerable<Area> areas, KpiActualOverview overview, KpiHeader kpiHeader)
        {
            overview.Department = departments.FirstOrDefault(d => d.ID == kpiHeader.DepartmentId);
            overview.Kpa = overview.Department == null ? null : kpas.FirstOrDefault(kpa => kpa.DepartmentId == overview.Department.ID);
            overview.Idp = overview.Sdbip == null ? null : idps.FirstOrDefault(i => i.ID == overview.Sdbip.IdpId);
            overview.B2b = overview.Sdbip == null ? null : b2Bs.FirstOrDefault(b2b => b2b.ID == overview.Sdbip.B2BId);
            overview.Area = overview.Sdbip == null ? null : areas.FirstOrDefault(a => a.ID == overview.Sdbip.AreaId);
            return overview;
        }

        /// <summary>
        /// Runs LoadOverview with the KPI's responsible person as the viewer, so the statuses are
        /// the ones the owner sees. The single actual always matches its own KPI and period, so one
        /// item comes back.
        /// </summary>
        public async Task<KpiActualOverview> GetSingleOverview(long kpiActualId)
        {
            var actual = new KpiActual(Core).LoadById<KpiActual>(kpiActualId);
            var kpi = new Kpi(Core).LoadById<Kpi>(actual.KpiId);
            var kpiHeader = new KpiHeader(Core).LoadById<KpiHeader>(kpi.KpiHeaderId);

            var settings = new PmsSettings(Core);
            settings.Load();

            return (await LoadOverview(kpi.ResponsiblePersonId, actual.PmsPeriodId, new List<Kpi>() { kpi }, new List<KpiHeader>() { kpiHeader }, new List<KpiActual>() { actual },
                            settings.ActualExpenditureMethod != Enums.Enums.ActualExpenditureMethod.UserEntered)).FirstOrDefault();
        }

        /// <summary>
        /// Returns one entry per actual of the KPI, each with its period's name and sequence,
        /// target, achieved value, comment, budget, cost and ratings.
        /// </summary>
        public IEnumerable<KpiDetails> GetDetails(long kpiId)
        {
            var actuals = ActualService.GetActualsByKpi(kpiId);
            var result = new List<KpiDetails>();
            foreach (var actual in actuals)
            {
                var d = new KpiDetails();

                var period = new PmsPeriod().LoadById<PmsPeriod>(actual.PmsPeriodId);
                // A missing period stops the whole listing with an exception rather than skipping
                // that actual.
                if (period == null)
                    throw new BudgetModuleException($"No PMS period found for the actual with id: {actual.ID}");
                d.Sequence = period.Sequence;
                d.ActualId = actual.ID;
                d.Name = period.Name;
                d.Target = actual.Target;
                d.ActualAchieved = actual.ActualAchieved;
                d.Comment = actual.Comment;

                var actualBudgetTable = new KpiActualService(Core).GetActualBudget(actual.ID);
                var actualCostTable = new KpiActualService(Core).GetActualExpenditure(actual.ID);

                // Only the first row is read. A query with no rows gives 0, and FieldOrDefault
                // covers a missing column or value.
                d.ActualBudget = actualBudgetTable.Rows.Count > 0 ? actualBudgetTable.Rows[0].FieldOrDefault<decimal>("ActualBudget") : 0;
                d.ActualCost = actualCostTable.Rows.Count > 0 ? actualCostTable.Rows[0].FieldOrDefault<decimal>("TotalCost") : 0;

                // The out flags report whether an own rating was given and whether the panel
                // rating is complete, separately from the rating values.
                d.OwnRating = new KpiRatingService(Core).GetOwnRating(actual.ID, out var ownRatingGiven);
                d.PanelRating = new KpiRatingService(Core).GetPanelRating(actual.ID, out var panelRatingCompleted);

                d.OwnRatingGiven = ownRatingGiven;
                d.PanelRatingCompleted = panelRatingCompleted;

                result.Add(d);
            }
            return result;
        }

        /// <summary>
        /// Looks up the rating this user gave on the actual and stores it as overview.Rating. It
        /// adds PanelRatingNeeded when there is none and PanelRatingCompleted otherwise.
        /// </summary>
        private void LoadPanelRatingStatuses(long userId, ref KpiActualOverview overview)
        {
            var panelRating = new KpiRatingService(Core).GetRating(overview.Actual.ID, userId);
            overview.Rating = panelRating;
            if (panelRating == null)
            {
                overview.Statuses.Add(Enums.Enums.ActualsStatus.PanelRatingNeeded);
            }
            else
            {
                overview.Statuses.Add(Enums.Enums.ActualsStatus.PanelRatingCompleted);
            }
        }

        /// <summary>
        /// Uses the same GetRating lookup by actual and user as the panel case, but adds
        /// OwnRatingNeeded or OwnRatingCompleted instead.
        /// </summary>
        private void LoadRatingStatuses(long userId, ref KpiActualOverview overview)
        {
            var rating = new KpiRatingService(Core).GetRating(overview.Actual.ID, userId);
            overview.Rating = rating;
            overview.Statuses.Add(rating == null ? Enums.Enums.ActualsStatus.OwnRatingNeeded : Enums.Enums.ActualsStatus.OwnRatingCompleted);
        }

        /// <summary>
        /// Always adds two statuses. The first is ActualsNeeded when ActualAchieved is null, empty
        /// or whitespace, and ActualsCompleted otherwise. The second comes from the PoeCompleted
        /// flag.
        /// </summary>
        private void LoadActualStatuses(ref KpiActualOverview overview)
        {
            overview.Statuses.Add(string.IsNullOrWhiteSpace(overview.Actual.ActualAchieved) || overview.Actual.ActualAchieved == null
                                    ? Enums.Enums.ActualsStatus.ActualsNeeded : Enums.Enums.ActualsStatus.ActualsCompleted);
            overview.Statuses.Add(overview.Actual.PoeCompleted ? Enums.Enums.ActualsStatus.PoECompleted : Enums.Enums.ActualsStatus.PoENeeded);
        }

        /// <summary>
        /// Sets both the own and panel rating values and their flags, whatever statuses end up
        /// being added.
        /// </summary>
        private void LoadRatings(ref KpiActualOverview overview, long actualId)
        {
            var ownRating = new KpiRatingService(Core).GetOwnRating(actualId, out bool ownRatingGiven);
            var panelRating = new KpiRatingService(Core).GetPanelRating(actualId, out bool panelRatingCompleted);

            overview.OwnRating = ownRating;
            overview.PanelRating = panelRating;

            overview.OwnRatingGiven = ownRatingGiven;
            overview.PanelRatingCompleted = panelRatingCompleted;
        }

        /// <summary>
        /// Writes the figures onto overview.Actual itself, so they replace the values loaded from
        /// the actual's row. Each is 0 when its query returns no rows.
        /// </summary>
        private void LoadBudgetAndExpenditure(ref KpiActualOverview overview, long actualId)
        {
            var actualBudgetTable = new KpiActualService(Core).GetActualBudget(actualId);
            var actualCostTable = new KpiActualService(Core).GetActualExpenditure(actualId);

            overview.Actual.ActualBudget = actualBudgetTable.Rows.Count > 0 ? actualBudgetTable.Rows[0].FieldOrDefault<decimal>("ActualBudget") : 0;
            overview.Actual.ActualCost = actualCostTable.Rows.Count > 0 ? actualCostTable.Rows[0].FieldOrDefault<decimal>("TotalCost") : 0;
        }

        /// <summary>
        /// Reads every delegation whose delegatee is userId. An active delegation of type All or
        /// KpiActual gives its delegator's id. Any other delegation gives 0, so the list has one
        /// entry for each delegation found.
        /// </summary>
        private IEnumerable<long> GetUsersWhoDelgatedWorkToUser(long userId)
        {
            var delegators = new Delegation(Core).GetList<Delegation>(new Dictionary<string, object>() { { "DelegateeUserID", userId } });
            return delegators.Select(e => e.Active && (e.AssignType == Enums.Enums.DelegationAssignType.All || e.AssignType == Enums.Enums.DelegationAssignType.KpiActual) ? e.DelegatorUserId : 0);
        }
    }
}
