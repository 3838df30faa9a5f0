using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Lordenix;
using ElriDex.Enums;
using ElriDex.EvoflowModule;
using Lordenix.DataAwareObject;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.IDP;

namespace BudgetModule.BLL.Models.PMS
{
    /// <summary>
    /// A batch represents a collection of objects belonging to a department of a certain type
    /// </summary>
    [Audit(DataAwareAudit.AuditType.PerActiveField)]
    public class Batch : DataAwareObject, IHasWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Batch"/> class.
        /// </summary>
        public Batch() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        /// <summary>
        /// Initializes a new instance of the Batch class.
        /// </summary>
        /// <param name="core">The core.</param>
        public Batch(LordenixCore core) : base(core)
        {
        }

        /// <summary>
        /// Gets or sets the batch type identifier.
        /// </summary>
        /// <value>The batch type identifier.</value>
        public Enums.Enums.BatchType BatchTypeID { get; set; }

        /// <summary>
        /// The workflow that this block is assigned to
        /// </summary>
        public long WorkflowId { get; set; }

        /// <summary>
        /// Gets or sets the PMS period identifier.
        /// </summary>
        /// <value>The PMS period identifier.</value>
        [Range(1, Int64.MaxValue)]
        public long PmsPeriodId { get; set; }

        [IgnoreProperty] public PmsPeriod PmsPeriod { get; set; }

        /// <summary>
        /// Gets or sets the responsible person identifier.
        /// </summary>
        /// <value>The responsible person identifier.</value>
        [Range(1, Int64.MaxValue)]
        public long ResponsiblePersonId { get; set; }

        /// <summary>
        /// Gets or sets the department identifier.
        /// </summary>
        /// <value>The department identifier.</value>
        [Range(1, Int64.MaxValue)]
        public long DepartmentId { get; set; }

        [IgnoreProperty]
        public Department Department { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public Enums.Enums.BatchStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public WorkflowStatus WorkflowStatus { get; set; }

        /// <summary>
        /// If the batch was not made previously, add it to the database.
        /// </summary>
        /// <param name="batchType">The batch type.</param>
        /// <param name="periodId">The period identifier.</param>
        /// <param name="responsiblePersonId">The responsible person identifier.</param>
        /// <param name="departmentId">The department identifier.</param>
        /// <returns>Batch.</returns>
        public Batch MakeBatch(Enums.Enums.BatchType batchType, long periodId, long responsiblePersonId, long departmentId)
        {
            // Uniqueness is by period, responsible person, type and department; the first match is
            // reused instead of adding another row.
            var batch = new Batch(this.LinkedLordenixCore).GetList<Batch>(new Dictionary<string, object>
            {
                {"PMSPeriodId", periodId},
                {"ResponsiblePersonId", responsiblePersonId},
                {"BatchTypeID", batchType},
                {"DepartmentId", departmentId}
            }).FirstOrDefault();

            if (batch == null)
            {
                // A new batch starts as Initiated, with WorkflowId left at zero until LoadWorkflow
                // assigns one.
                var newBatch = new Batch(this.LinkedLordenixCore)
                {
                    PmsPeriodId = periodId,
                    ResponsiblePersonId = responsiblePersonId,
                    BatchTypeID = batchType,
                    WorkflowStatus = WorkflowStatus.Initiated,
                    DepartmentId = departmentId
                };
                // Saved immediately so a later call with the same keys finds it and returns it.
                newBatch.Save(false);
                batch = newBatch;
            }

            return batch;
        }

        /// <summary>
        /// Loads the period and the department of this batch
        /// </summary>
        public void LoadPeriodAndDepartment()
        {
            // Ids of zero or below skip the lookup, leaving the navigation property as it was.
            if (PmsPeriodId > 0)
            {
                this.PmsPeriod = new PmsPeriod().LoadById<PmsPeriod>(PmsPeriodId);
            }

            if (DepartmentId > 0)
            {
                this.Department = new Department().LoadById<Department>(DepartmentId);
            }
        }

        /// <summary>
        /// returns a batch based on the period, and the required type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="pmsPeriodId"></param>
        /// <returns></returns>
        public IEnumerable<Batch> Get(Enums.Enums.BatchType type, long pmsPeriodId)
        {
            // Not filtered by department or responsible person, so several batches may come back.
            return new Batch().GetList<Batch>(new Dictionary<string, object>
            {
                { "BatchTypeID", type },
                {"PmsPeriodId", pmsPeriodId}
            });
        }

        /// <summary>
        /// returns a batch based on the period, responsible person and the required type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="pmsPeriodId"></param>
        /// <param name="responsiblePersonId"></param>
        /// <returns></returns>
        public Batch Get(Enums.Enums.BatchType type, long pmsPeriodId, long responsiblePersonId)
        {
            // Returns the first match or null; department is not part of the filter.
            return new Batch().GetList<Batch>(new Dictionary<string, object>
            {
                { "BatchTypeID", type },
                {"PmsPeriodId", pmsPeriodId},
                {"ResponsiblePersonId",responsiblePersonId }
            }).FirstOrDefault();
        }

        /// <summary>
        /// Loads the attached workflow of this batch
        /// </summary>
        public void LoadWorkflow()
        {
            // A batch that already has a workflow keeps it; only unset ids are resolved by name.
            if (this.WorkflowId <= 0)
            {
                switch (BatchTypeID)
                {
                    case Enums.Enums.BatchType.Actual:
                        GetWorkflowId("PMS Actuals");
                        break;
                    case Enums.Enums.BatchType.CompetencyRating:
                        GetWorkflowId("PMS Competency Ratings");
                        break;
                    case Enums.Enums.BatchType.CompetencyOwnRating:
                        GetWorkflowId("PMS Competency Own Ratings");
                        break;
                    case Enums.Enums.BatchType.KpiOwnRating:
                        GetWorkflowId("PMS Own Ratings");
                        break;
                    case Enums.Enums.BatchType.KpiPanelRating:
                        GetWorkflowId("PMS Panel Ratings");
                        break;
                    default:
                        // Any type not listed fails, so a new batch type needs its own workflow
                        // name here.
                        throw new BudgetModuleArgumentOutOfRangeException(nameof(BatchTypeID), BatchTypeID, "The specified batch type was not recognized");
                }
            }
        }

        private void GetWorkflowId(string name)
        {
            // Loops every workflow; if several share the name, the last one wins. If none match,
            // WorkflowId stays unchanged.
            foreach (System.Data.DataRow dataRow in Evoflow.FlowManagement.GetWorkflows(null).Rows)
            {
                if (dataRow.FieldOrDefault<string>("Name") == name)
                {
                    WorkflowId = dataRow.FieldOrDefault<long>("ID");
                }
            }
        }
    }
}
