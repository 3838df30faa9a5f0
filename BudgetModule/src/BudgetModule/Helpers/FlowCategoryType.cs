namespace BudgetModule.Helpers
{
    /// <summary>
    /// The workflow categories of the budget module, as stored in FlowStatus.CategoryID. The numbers
    /// are those of BudgetModule.BLL.Enums.Enums.WorkflowCategories, which BatchService starts its
    /// workflows with.
    /// </summary>
    public enum FlowCategoryType
    {
        Accounts = 1,
        Budget = 2,
        Virements = 3,
        Actuals = 4,
        Adjustment = 5,
        Roll = 6,
        SupVirement = 7,
        AddVirement = 8
    }
}
