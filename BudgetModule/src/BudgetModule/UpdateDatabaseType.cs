namespace BudgetModuleApi
{
    /// <summary>
    /// The database an exported update script belongs to (export metadata "UpdateDatabaseType").
    /// </summary>
    public enum UpdateDatabaseType
    {
        BudgetModule
    }
}
