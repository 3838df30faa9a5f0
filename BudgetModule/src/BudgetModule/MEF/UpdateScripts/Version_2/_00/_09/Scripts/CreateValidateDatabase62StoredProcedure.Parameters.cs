/*
 * Supplies this update script's parameters, which are always empty.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._09.Scripts
{
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts
    {
        /// <summary>
        /// Each read returns a new empty dictionary, so anything a caller adds is not kept.
        /// </summary>
        public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
    }
}
