/*
 * Supplies this script's parameters. Each read returns a new, empty dictionary, so the query takes
 * no parameters.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._01._00.Scripts {
    public partial class CreateValidateDatabase62StoredProcedure : IUpdateScripts {
        public Dictionary<string, object> Parameters {
            get {
                return new Dictionary<string, object>();
            }
        }
    }
}
