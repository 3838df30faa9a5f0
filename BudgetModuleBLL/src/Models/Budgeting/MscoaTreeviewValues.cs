/*
 * Stores one name per row. Both constructors run a SQL batch that inserts eight fixed names only
 * when the table is empty, so every later instance costs just the count check and leaves existing
 * rows untouched.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class MscoaTreeviewValues : DataAwareObject
    {
        public MscoaTreeviewValues() : base(ModelCoreProviderHelper.CoreFetcher()) {
            FillTableWithInitialValues();
        }
        public MscoaTreeviewValues(LordenixCore core) : base(core) {
            FillTableWithInitialValues();
        }

        void FillTableWithInitialValues()
        {
            // The emptiness check and the insert run together as one batch on the server.
            string strSQL = $@"
		if (select COUNT(*) from {this.tableName}) = 0
		BEGIN

		insert into {this.tableName}
		(LastUpdateDate, CreationDate, Name)
		VALUES
		(GetDate(), GetDate(), 'Project'),(GetDate(), GetDate(), 'Item'),
		(GetDate(), GetDate(), 'Function'),	(GetDate(), GetDate(), 'Fund'),
		(GetDate(), GetDate(), 'Regional'),(GetDate(), GetDate(), 'Costing'),
		(GetDate(), GetDate(), 'MSC'), (GetDate(), GetDate(), 'EvolutionSegments')
		END";

            core.Database.Run(strSQL);
        }

        public string Name { get; set; }
    }
}
