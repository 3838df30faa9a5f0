namespace BudgetModule.MEF.UpdateScripts.Version_2._00._14.Scripts
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Defines a new stored procedure which will be used for database
    /// validation.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class CreateValidateDatabase62StoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {
        /// <summary>
        /// Gets an order number to determine the priority in which this should be run
        /// during a database update.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            // Run order within this version's scripts; the updater sorts by this value, so
            // changing it moves when the stored procedure is created relative to the other steps.
            get { return 2; }
        }

        /// <summary>
        /// Gets a name which simply describes this update script.
        /// </summary>
        public string UpdateScriptName
        {
            // Shown as the step's description, so it should keep naming the procedure it creates.
            get { return "Create the _as_DORDERA_ValidateDatabase6_2 stored procedure"; }
        }

        public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
    }
}
