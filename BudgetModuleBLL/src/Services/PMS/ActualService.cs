/*
 * Validates and records a user's submitted actual result for a KPI in a PMS period. SubmitActual
 * loads the stored actual matching the submission's period and KPI, and resolves its KPI, header
 * and period through GetKpiInformation. It then checks that the caller is the KPI's responsible
 * person, an active delegatee of that person, or an editable workflow member on the matching
 * batch. Next it decides whether a variance explanation is needed, first from budget against cost
 * and otherwise through CheckIfVarianceRequiresReasons. Last, it copies the submitted fields onto
 * the stored record and saves it, so the submitted object is only read and every write goes to the
 * loaded record.
 */
using ElriDex.Models.Exceptions;
using ElriDex.UserModule.Services;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;

using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models;
using BudgetModule.BLL.Models.PMS;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Web.Http;

namespace BudgetModule.BLL.Services.PMS
{
    public static class ActualService
    {
        /// <summary>
        /// Gets all of the actuals to a specific kpi
        /// </summary>
        /// <param name="kpiId"></param>
        /// <returns></returns>
        public static IEnumerable<KpiActual> GetActualsByKpi(long kpiId)
        {
            // Filters on the KpiId column only, so the KPI's actuals from every period are
            // returned.
            return new KpiActual().GetList<KpiActual>(new Dictionary<string, object> { { "KpiId", kpiId } });
        }

        /// <summary>
        /// Handles the validation for accepting and submitting an actual.
        /// </summary>
        /// <param name="kpiActual"></param>
        /// <param name="authenticatedUserId"></param>
        public static void SubmitActual(KpiActual kpiActual, long authenticatedUserId)
        {
            // The submission names its record by period and KPI rather than by ID; the loaded copy
            // supplies the stored budget, cost and target used below.
            KpiActual actualKpiActual = new KpiActual().GetByPeriodAndKpi(kpiActual.PmsPeriodId, kpiActual.KpiId); //Get the actual object
            if (actualKpiActual == null)
            {
                throw new ValidationException("This kpi actual doesn't exist.");
            }

            // Throws if the KPI, header or period is missing or the period is blocked, so nothing
            // is saved for a blocked period.
            GetKpiInformation(actualKpiActual, out Kpi actualKpi, out KpiHeader actualKpiHeader); //Get the actual kpi and header obj from the actual kpi.
            
            PmsSettings settings = new PmsSettings();
            settings.Load();
            // Unless the settings say cost is user entered, the stored cost is used for the
            // variance and the submitted cost is ignored on save.
            bool calcCost = settings.ActualExpenditureMethod != Enums.Enums.ActualExpenditureMethod.UserEntered;

            //Get both delegator relevant properties
            DataAwareCollection<Delegation> myDelegations = new Delegation().GetList<Delegation>(
                    new Dictionary<string, object> {
                        { "DelegateeUserID", authenticatedUserId }
                    }
                );

            //Select all delegator user ids
            var myDelegatorUserIds = myDelegations.Select(e =>
                e.Active && (e.AssignType == Enums.Enums.DelegationAssignType.All || e.AssignType == Enums.Enums.DelegationAssignType.KpiActual)
                    ? e.DelegatorUserId
                    : 0).AsEnumerable();

            // Returns the users who are workflow members at the current status of the batch for
            // this actual's period, department and responsible person, either directly as agents
            // ('A') or through agent group membership ('G'), keeping only members whose extension
            // is marked editable.
            var actualKpiWithWfmUserIdsFromBatch = Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher().Database.FillTable(@"
SELECT u.ID as UserId
FROM _as_DORDERA_KpiActual a
LEFT JOIN _as_DORDERA_Kpi kpi 
	ON a.KpiId = kpi.ID
LEFT JOIN _as_DORDERA_KpiHeader header
	ON kpi.KpiHeaderId = header.ID
LEFT JOIN _as_DORDERA_Batch batch
	ON batch.PmsPeriodId = a.PmsPeriodId
	AND batch.DepartmentId = header.DepartmentId
	AND batch.ResponsiblePersonId = kpi.ResponsiblePersonId
LEFT JOIN _as_WF_FlowStatus wfs
	ON wfs.ObjectID = batch.ID 
	AND wfs.CategoryID = 4
LEFT JOIN _btblCMWorkflowMembers wfm
	ON wfs.WorkflowId = wfm.iWorkflowID
	AND wfs.StatusId = wfm.iWorkflowStatusID
LEFT JOIN _as_DORDERA_WorkflowMemberExtension ext
	ON wfm.idWorkflowMembers = ext.WorkflowMemberId
LEFT JOIN _rtblAgentGroupMembers gm
	ON  gm.iGroupID = wfm.iAgentID
	AND wfm.cAgentType = 'G'
LEFT JOIN UM_User u
	ON (u.EvolutionUserId = wfm.iAgentID
		AND wfm.cAgentType = 'A')
	OR (u.EvolutionUserId = gm.iAgentID
		AND wfm.cAgentType = 'G')
WHERE wfm.cAgentType IS NOT NULL
AND ext.IsEditable = 1
AND a.ID = @actualId", new Dictionary<string, object> { { "@actualId", actualKpiActual.ID } }).GetEnumerable<long>("UserId");

            //[0] = Responsible Person || [1] = Delegator[s]
            if (authenticatedUserId != actualKpi.ResponsiblePersonId && !myDelegatorUserIds.Contains(actualKpi.ResponsiblePersonId) && !actualKpiWithWfmUserIdsFromBatch.Contains(authenticatedUserId))
            {
                // Reached only when the caller is not the responsible person, has no active All or
                // KpiActual delegation from that person, and is not in the editable workflow
                // member list.
                throw new ValidationException("This user isn't the responsible person for this kpi.");
            }
            
            bool needsComment = false;
            // For example, a budget of 1000 against a cost of 1200 gives -200, which forces a
            // comment.
            decimal actualBudgetVariance = actualKpiActual.ActualBudget - (calcCost ? actualKpiActual.ActualCost : kpiActual.ActualCost);
            decimal achievedRaw;

            if (actualBudgetVariance < 0)
            {
                needsComment = true;
            }
            
            // The achieved-versus-target check runs only when the budget is not overspent; its
            // variance output is not used here.
            if(!needsComment)
                CheckIfVarianceRequiresReasons(kpiActual, actualKpiActual, actualKpiHeader, out needsComment, out achievedRaw);

            // A reason or a corrective measure on its own is enough to pass.
            if (needsComment && string.IsNullOrWhiteSpace(kpiActual.ReasonForVariance) && string.IsNullOrWhiteSpace(kpiActual.CorrectiveMeasure))
            {
                throw new ValidationException("No Reason for variance & corrective measures given, but the variances are negative.");
            }

            //Is done in order to reach the data aware properties. kpiActual is from the front end, so it cant be a data aware object.
            UpdateAndSaveActual(kpiActual, authenticatedUserId, actualKpiActual, calcCost);
        }
        /// <summary>
        /// Gets all the kpi related information from the actual.
        /// </summary>
        /// <param name="actualKpiActual"></param>
        /// <param name="actualKpi"></param>
        /// <param name="actualKpiHeader"></param>
        public static void GetKpiInformation(KpiActual actualKpiActual, out Kpi actualKpi, out KpiHeader actualKpiHeader)
        {
            actualKpi = new Kpi().LoadById<Kpi>(actualKpiActual.KpiId);
            if (actualKpi == null)
            {
                throw new BudgetModuleNotFoundException(nameof(actualKpi), actualKpiActual.KpiId);
            }

            // The header ID comes from the KPI, so the KPI has to be found first.
            actualKpiHeader = new KpiHeader().LoadById<KpiHeader>(actualKpi.KpiHeaderId);
            if (actualKpiHeader == null)
            {
                throw new BudgetModuleNotFoundException(nameof(actualKpiHeader), actualKpi.KpiHeaderId);
            }

            PmsPeriod pmsPeriod = new PmsPeriod().LoadById<PmsPeriod>(actualKpiActual.PmsPeriodId);
            if (pmsPeriod == null)
            {
                throw new BudgetModuleNotFoundException(nameof(pmsPeriod), actualKpiActual.PmsPeriodId);
            }

            // A blocked period rejects the call even when the KPI and header exist.
            if(pmsPeriod.Blocked)
            {
                throw new ValidationException("PMS period is blocked.");
            }
        }

        private static void UpdateAndSaveActual(KpiActual kpiActual, long authenticatedUserId, KpiActual actualKpiActual, bool calculateCost)
        {
            actualKpiActual.ActualAchieved = kpiActual.ActualAchieved;
            actualKpiActual.ReasonForVariance = kpiActual.ReasonForVariance;
            actualKpiActual.CorrectiveMeasure = kpiActual.CorrectiveMeasure;
            actualKpiActual.Achieved = kpiActual.Achieved;
            actualKpiActual.PoeCompleted = kpiActual.PoeCompleted;
            actualKpiActual.Comment = kpiActual.Comment;
            if (!calculateCost)
            {
                // When cost is calculated, the stored cost is left as it is.
                actualKpiActual.ActualCost = kpiActual.ActualCost;
            }
            actualKpiActual.EnteredActualUserId = authenticatedUserId;
            // Records the submitter and the local server time on the stored record.
            actualKpiActual.ActualEditedDate = DateTime.Now;
            actualKpiActual.Save(false);
        }

        public static void CheckIfVarianceRequiresReasons(KpiActual kpiActual, KpiActual actualKpiActual, KpiHeader actualKpiHeader, out bool needsChecking, out decimal achievedVariance)
        {
            if (actualKpiHeader.ValueType == Enums.Enums.KpiValueType.Date)
            {
                if (string.IsNullOrWhiteSpace(kpiActual.ActualAchieved))
                {
                    achievedVariance = 0;
                }
                else
                {
                    // The target is parsed with the current culture first and falls back to
                    // yyyy-MM-dd, while the achieved value must be in yyyy-MM-dd.
                    DateTime target = DateTime.TryParse(actualKpiActual.Target, out target) ? target : DateTime.ParseExact(actualKpiActual.Target, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    TimeSpan timeDelta = DateTime.ParseExact(kpiActual.ActualAchieved, "yyyy-MM-dd", CultureInfo.InvariantCulture) - target;
                    // Variance is in seconds: achieved one day after target gives 86400.
                    achievedVariance = (decimal)timeDelta.TotalSeconds;
                }
            }
            else if (actualKpiHeader.ValueType == Enums.Enums.KpiValueType.Number || actualKpiHeader.ValueType == Enums.Enums.KpiValueType.Percentage)
            {
                try
                {
                    // For example, target 100 and achieved 80 give -20; a null or unparsable value
                    // becomes a ValidationException.
                    achievedVariance = decimal.Parse(kpiActual.ActualAchieved) - decimal.Parse(actualKpiActual.Target);
                }
                catch
                {
                    throw new ValidationException("The target or actual achieved can't be parsed properly.");
                }
            }
            else
            {
                achievedVariance = 0;
            }

            // Negative variance needs a reason unless the method is LessIsGood, where positive
            // variance does; so -20 is flagged under other methods and 86400 only under
            // LessIsGood. Other value types give zero and are never flagged.
            needsChecking = actualKpiHeader.CalcMethod != Enums.Enums.CalcMethod.LessIsGood ? achievedVariance < 0 : achievedVariance > 0;
        }
    }
}
