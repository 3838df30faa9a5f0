/*
 * Defines the kinds of budget, each with a unique code and a sequence number that orders them.
 * CanDelete reports the references that block deletion but deletes nothing. SetInitialData seeds
 * four standard types. BudgetYear's parameterless constructor takes the type with the lowest
 * sequence number as its default, which after seeding is the draft type.
 */
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using ElriDex.Models;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class BudgetType : DataAwareObject
    {
        public BudgetType() : base(ModelCoreProviderHelper.CoreFetcher()) { }
        public BudgetType(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int SequenseNumber { get; set; }

        /// <summary>
        /// Returns an empty collection when the type may be deleted; otherwise it holds one error
        /// for each of the two tables that still references the type. Each check loads the matching
        /// rows and counts them. Creating a BudgetYear only to read its table name also runs that
        /// constructor's own lookup query.
        /// </summary>
        public ErrorCollection CanDelete()
        {         
            var err = new ErrorCollection();

            if (ModelCoreProviderHelper.CoreFetcher().Database.FillTable($@"
SELECT * FROM {new BudgetYear().TableName} WHERE BudgetTypeId = {ID}").Rows.Count > 0)
            {
                err.Add(Severity.Error, "The Budget type cannot be deleted because it is already in use by one or more budgets");
            }

            if (ModelCoreProviderHelper.CoreFetcher().Database.FillTable($@"
SELECT * FROM {new EtblBudgetsExtention().TableName} WHERE BudgetTypeId = {ID}").Rows.Count > 0)
            {
                err.Add(Severity.Error, "The Budget type cannot be deleted because it is already in use by one or more approved budgets");
            }

            return err;
        }

        public void SetInitialData()
        {           
            // Returns early once three or more types exist. With two or fewer, all four types
            // below are saved, whatever rows are already there.
            if(GetList().Count > 2)
            {
                return;
            }

            new BudgetType()
            {
                Name = "Draft Budget",
                Code = "DB",
                Description = "The draft budget",
                SequenseNumber = 1
            }.Save(false);

            new BudgetType()
            {
                Name = "Original Budget",
                Code = "OB",
                Description = "The original budget",
                SequenseNumber = 2
            }.Save(false);

            new BudgetType()
            {
                Name = "Adjusted Budget",
                Code = "AB",
                Description = "The adjusted budget",
                SequenseNumber = 3
            }.Save(false);

            new BudgetType()
            {
                Name = "Final Budget",
                Code = "FB",
                Description = "The final budget",
                SequenseNumber = 4
            }.Save(false);
        }
    }
}
