/*
 * Extends budget rows with a budget type, a budget amount and a summed virement, keyed by
 * IdBudgets. GetTable returns every budget row joined to its extension, so budgets without an
 * extension still appear, with null extension columns. The type table is joined, but none of its
 * columns are selected.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System.Data;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class EtblBudgetsExtention : DataAwareObject
    {
        public EtblBudgetsExtention() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public EtblBudgetsExtention(LordenixCore core) : base(core) { }

        public long BudgetTypeId { get; set; }
        public decimal BudgetAmount { get; set; }
        public decimal SumTotalVirement { get; set; }
    
        public int IdBudgets { get; set; }

        public override DataTable GetTable()
        {
            return core.Database.FillTable(
$@"select b.*, be.* from _etblBudgets b 
		LEFT JOiN {this.tableName} be on b.idBudgets = be.IdBudgets
		LEFT JOIN {new BudgetType().TableName} bt on be.BudgetTypeId = bt.ID
"
                );
        }
    }
}
