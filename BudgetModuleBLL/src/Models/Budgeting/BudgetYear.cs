/*
 * Represents one budget year, linking a budget header, an SdbipGoals record and a budget type to a
 * set of budget lines, and carrying workflow state. LoadBudgetLines fetches the lines and their
 * detail lines, then has every line compute its monthly totals. LoadGoalsInfo copies year facts
 * from the SdbipGoals record and sums the virements for that year and budget type. The header is
 * cached in a private field, while the budget type is loaded afresh on each read.
 */
using ElriDex.EvoflowModule;
using ElriDex.Enums;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Evoflow;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class BudgetYear : DataAwareObject, IHasWorkflow
    {
        /// <summary>
        /// Only this constructor sets Draft status and defaults BudgetTypeId to the type with the
        /// lowest SequenseNumber. An instance built with an explicit core keeps the enum's default
        /// status and a BudgetTypeId of 0.
        /// </summary>
        public BudgetYear() : base(ModelCoreProviderHelper.CoreFetcher())
        {
            WorkflowStatus = WorkflowStatus.Draft;

            BudgetTypeId = core.Database.RunScalar<long>($"select top 1 ID from {new BudgetType().TableName} order by SequenseNumber");
        }
        public BudgetYear(LordenixCore core) : base(core) { }


        public long BudgetHeaderId { get; set; }

        [IgnoreProperty]
        [JsonIgnore]
        public BudgetHeader BudgetHeader
        {
            // Returns the cached field when BudgetHeaderId is zero or less (it may then be null or
            // an unsaved header assigned through the setter) or when the cached header's ID
            // matches. Otherwise it loads and caches the header for BudgetHeaderId, so changing
            // the id forces a reload on the next read.
            get
            {
                if (BudgetHeaderId <= 0 || (budgetHeader != null && budgetHeader.ID == BudgetHeaderId))
                {
                    return budgetHeader;
                }
                budgetHeader = new BudgetHeader();
                budgetHeader.Load(BudgetHeaderId);
                return budgetHeader;
            }

            set
            {
                // Assigning null sets the id to 0, so the getter then returns null without
                // loading.
                BudgetHeaderId = value?.ID ?? 0;
                budgetHeader = value;
            }
        }

        [JsonIgnore]
        private BudgetHeader budgetHeader;

        [IgnoreProperty]
        public IEnumerable<BudgetLine> BudgetLines { get; set; }

        /// <summary>
        /// Lines and details come from two queries in total, however many lines there are;
        /// LoadTotalAmounts then adds one totals query per line.
        /// </summary>
        public void LoadBudgetLines()
        {
            BudgetLines = new BudgetLine(core).GetList<BudgetLine>(new Dictionary<string, object>()
            {
                {"BudgetYearId", ID }
            });

            // With no lines, the detail fetch is skipped and BudgetLines is left empty.
            if (BudgetLines.Any())
            {
                var allBudgetLineUnderlyingDetail = new BudgetLineUnderlyingDetailLine(core).GetList<BudgetLineUnderlyingDetailLine>(new Dictionary<string, object>() {
                    {"BudgetLineId", BudgetLines.Select(bl => bl.ID).ToArray() }
                });

                foreach (var budgetLine in BudgetLines)
                {
                    // Where is deferred, so each line's detail set is a filter over the shared
                    // list that is evaluated again on every enumeration.
                    budgetLine.BudgetLineUnderlyingDetailLines = allBudgetLineUnderlyingDetail.Where(dl => dl.BudgetLineId == budgetLine.ID);
                    budgetLine.LoadTotalAmounts();
                }
            }
        }

        public long SdbipGoalsId { get; set; }

        public long BudgetTypeId { get; set; }

        [IgnoreProperty]
        public DateTime StartPeriod { get; set; }
        public int YearId { get; set; }
        [IgnoreProperty]
        public string YearDescription { get; set; }
        [IgnoreProperty]
        public decimal YearTotalBudget { get; set; }
        [IgnoreProperty]
        public decimal YearTotalTarget { get; set; }

        [IgnoreProperty]
        public bool AreBudgetsBeingApproved
        {
            get
            {
                return FlowStatus.IsObjectBeingApproved((int)this.ID, 2, null);
            }
        }

        [IgnoreProperty]
        public decimal YearTotalVirement { get; set; }

        /// <summary>
        /// Returns false and clears every derived year field when no SdbipGoals record is linked.
        /// Otherwise it copies the record's start date, description, estimated cost, target and
        /// year id, totals the virements and returns true.
        /// </summary>
        public bool LoadGoalsInfo()
        {
            if (SdbipGoalsId <= 0)
            {
                StartPeriod = default(DateTime);
                YearDescription = string.Empty;
                YearTotalBudget = Decimal.Zero;
                YearTotalTarget = Decimal.Zero;
                YearId = 0;
                YearTotalVirement = Decimal.Zero;

                return false;
            }
            else
            {
                SdbipGoals sdbipGoals = new SdbipGoals();
                sdbipGoals.Load(SdbipGoalsId);
                StartPeriod = sdbipGoals.YearStartDate;
                YearDescription = sdbipGoals.YearDescription;
                YearTotalBudget = sdbipGoals.EstimatedCost;
                YearTotalTarget = sdbipGoals.Target;
                YearId = sdbipGoals.YearId;

                Object objTotalVirement = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar($@"SELECT SUM(be.SumTotalVirement) FROM {new EtblBudgetsExtention().TableName} be
  LEFT JOIN _etblBudgets b on be.IdBudgets = b.idBudgets
  LEFT JOIN _etblPeriod p ON p.idPeriod = b.iBudgetPeriodID
  WHERE p.iYearID = @YearId AND be.BudgetTypeId = @BudgetTypeId",
                                    new Dictionary<string, object>()
                                    {
                                        {"@YearId", YearId},
                                        {"@BudgetTypeId", BudgetTypeId}
                                    });

                // SUM returns a database null when no extension rows match; that null is mapped to
                // zero instead of being converted.
                YearTotalVirement = objTotalVirement == DBNull.Value ? Decimal.Zero : Convert.ToDecimal(objTotalVirement);

                return true;
            }
        }

        public void ResetId()
        {
            internalID = 0;
        }

        public WorkflowStatus WorkflowStatus { get; set; }
        public long WorkflowId { get; set; }
        public bool IsActiveBudget { get; set; }

        [IgnoreProperty]
        public BudgetType BudgetType
        {
            get
            {
                // Loads a new BudgetType on every read and caches nothing.
                return new BudgetType().LoadById<BudgetType>(BudgetTypeId);
            }
        }
    }
}
