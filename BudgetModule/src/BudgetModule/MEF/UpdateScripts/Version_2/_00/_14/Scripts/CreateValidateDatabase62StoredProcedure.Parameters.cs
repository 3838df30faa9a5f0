using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._14.Scripts
{
    /// <summary>
    /// This class is an update script to create the _as_DORDERA_ValidateDatabase6_2 stored procedure
    /// </summary>
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// A fresh empty dictionary is returned on each read, so the script's query runs with no
        /// bound parameters.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
