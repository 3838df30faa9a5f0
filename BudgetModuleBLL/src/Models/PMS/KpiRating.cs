using System.Collections.Generic;
using System.Linq;
using Lordenix;
using ElriDex;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Extentions;
using System.Data;
using Evoflow;
using Lordenix.Data.Databases;

namespace BudgetModule.BLL.Models.PMS
{
    [Audit(DataAwareAudit.AuditType.Audit)]
    public class KpiRating : Lordenix.DataAwareObject.DataAwareObject, IValidatable
    {
        public KpiRating() : base(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher.Invoke())
        {
        }
        public KpiRating(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// The ID for the <see cref="KpiActual"/> record linked to this rating record.
        /// </summary>
        public long KpiActualId { get; set; }

        /// <summary>
        /// The ID of the <see cref="User"/> that rated the kpi. 
        /// </summary>
        public long RatedByUserId { get; set; }

        /// <summary>
        /// The Rating of the KPI
        /// </summary>
        public float Rating { get; set; }

        /// <summary>
        /// A comment about the rating of the KPI
        /// </summary>
        [SizeConstraint(1000)]
        public string Comment { get; set; }

        /// <summary>
        /// Indication of if rating is done by the kpi's responsible person, <see cref="Kpi.ResponsiblePersonId"/>.
        /// Or if the kpi rating was done by a <see cref="KpiPanel"/>.
        /// </summary>
        public bool IsOwnRating { get; set; }

        public ElriDex.Enums.WorkflowStatus WorkflowStatus { get; set; }

        #region Validation
        public ErrorCollection GetValidationErrors()
        {
            var ec = new ErrorCollection();

            // If the actual or its KPI is missing, this is an empty Kpi whose ResponsiblePersonId
            // is zero, and checks continue with an error already recorded.
            var kpi = GetKpiOfRating(ec);

            var delegatedByDelegatee = new Delegation().GetList<Delegation>(new Dictionary<string, dynamic>()
            {
                {"DelegateeUserID", this.RatedByUserId }
            });
            // Inactive delegations map to zero instead of being dropped, so user id zero can
            // appear in the list.
            var delegatedByDelegeteeUserIds = delegatedByDelegatee.Select(e => e.Active ? e.DelegatorUserId : 0);
            // The rater passes as owner if they are the responsible person or an active delegate
            // of that person; otherwise they must be a panel member.
            if (!(kpi.ResponsiblePersonId== this.RatedByUserId || delegatedByDelegeteeUserIds.Contains(kpi.ResponsiblePersonId))) // Considers own ratings
            {
                var getDepartmentSql = $@"SELECT DepartmentId
											FROM {new KpiHeader().TableName}
											WHERE ID = {kpi.KpiHeaderId}";
                var departmentId = 0;

                try
                {
                    // If the query fails, departmentId stays zero and the panel lookup runs
                    // against department zero.
                    departmentId = LinkedLordenixCore.Database.RunScalar<int>(getDepartmentSql);
                }
                catch
                {
                    ec.Add(Severity.ERROR, "Department doesn't exist.");
                }

                var panelUserIds = new KpiPanel().GetPanelUserIdsByDepartmentId(departmentId);

                // Delegation also counts for panels: the rater is accepted if any panel member has
                // actively delegated to them.
                if (!(panelUserIds.Contains(this.RatedByUserId) || panelUserIds.Intersect(delegatedByDelegeteeUserIds).Any()))
                {
                    ec.Add(Severity.ERROR, "This rating isn't a own rating nor a panel rating.");
                }
            }

            // This assumes the actual and its period exist; a missing record surfaces from
            // LoadById, not as a validation error.
            var periodId = new KpiActual().LoadById<KpiActual>(this.KpiActualId).PmsPeriodId;
            if (new PmsPeriod().LoadById<PmsPeriod>(periodId).Blocked)
            {
                ec.Add(Severity.ERROR, $"The period this rating belongs to has been blocked.");
            }

            return ec;
        }

        public Kpi GetKpiOfRating(ErrorCollection ec)
        {
            // KpiActualId is formatted into the SQL here, unlike the parameterised query in
            // CheckIfOwnRating.
            var getKpiSql =
                $@"SELECT Kpi.* 
					FROM {new Kpi().TableName} Kpi
					WHERE Kpi.ID = ( SELECT KpiId 
									FROM {new KpiActual().TableName} Actual
									WHERE Actual.ID = {KpiActualId})";

            var kpi = new Kpi();
            var table = LinkedLordenixCore.Database.FillTable(getKpiSql);
            if (table.Rows.Count == 0)
            {
                ec.Add(Severity.ERROR, "This kpi actual (or kpi for the kpi actual) doesn't exist");
            }
            else
            {
                kpi.LoadFromDataRow(table.Rows[0]);
            }
            return kpi;
        }

        #endregion

        /// <summary>
        /// Checks the rating to see if it is done by the kpi's responsible person
        /// or if a panel member of the kpi is rating at the moment
        /// </summary>
        /// <returns>
        /// Returns True if the rating is done by the kpi's responsible person
        /// </returns>
        public bool CheckIfOwnRating()
        {
            var getKpiSql =
                $@"SELECT Kpi.* 
					FROM {new Kpi().TableName} Kpi
					WHERE Kpi.ID = ( SELECT KpiId 
									FROM {new KpiActual().TableName} Actual
									WHERE Actual.ID = @KpiActualId)";

            var table = LinkedLordenixCore.Database.FillTable(getKpiSql, new Dictionary<string, dynamic> { { "@KpiActualId", this.KpiActualId } });
            var kpi = new Kpi();
            // This throws if the actual or its KPI is missing, because Rows[0] is read without a
            // count check. Delegations are not considered here, unlike in validation.
            kpi.LoadFromDataRow(table.Rows[0]);

            return kpi.ResponsiblePersonId == this.RatedByUserId;
        }

        public void LoadWorkflowStatus()
        {
            // Own ratings are checked only against the own-approval workflow, and panel ratings
            // only against the panel one. If neither is in approval, WorkflowStatus keeps whatever
            // value it already had.
            if (IsOwnRating)
            {
                //Check Actual rating work flow first
                if (FlowStatus.IsObjectBeingApproved((int)ID, (int)Enums.Enums.WorkflowCategories.KpiOwnRatings, null))
                {
                    WorkflowStatus = WorkflowStatus.InApproval;
                    return;
                }
            }
            else if (FlowStatus.IsObjectBeingApproved((int)ID, (int)Enums.Enums.WorkflowCategories.KpiPanelRatings, null))
            {
                WorkflowStatus = WorkflowStatus.InApproval;
                return;
            }
        }
    }
}
