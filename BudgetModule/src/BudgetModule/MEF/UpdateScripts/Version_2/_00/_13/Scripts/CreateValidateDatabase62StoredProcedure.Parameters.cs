/*
 * Exposes this update script's parameters, which are always an empty string-to-object dictionary.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._13.Scripts
{
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts
    {
        public Dictionary<string, object> Parameters
        {
            get
            {
                // Each read builds a new dictionary, so entries a caller adds never show up in
                // later reads.
                return new Dictionary<string, object>();
            }
        }
    }
}
