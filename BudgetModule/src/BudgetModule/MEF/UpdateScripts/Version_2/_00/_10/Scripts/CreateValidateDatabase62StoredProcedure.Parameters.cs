/*
 * Supplies the Parameters member of this partial script class as a fresh empty dictionary, so its
 * SQL runs with no bound parameters.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._10.Scripts
{
    public partial class CreateValidateDatabase62StoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {
        public Dictionary<string, object> Parameters
        {
            get
            {
                return new Dictionary<string, object>();
            }
        }
    }
}
