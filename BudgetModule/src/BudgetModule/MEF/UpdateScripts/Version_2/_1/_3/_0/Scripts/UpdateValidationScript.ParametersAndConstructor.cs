/*
 * Gives the update script an empty parameter set and a parameterless constructor.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._0.Scripts
{
    public partial class UpdateValidationScript : IUpdateScripts
    {
        /// <summary>
        /// Each read builds a new empty dictionary, so entries added through one read are not seen
        /// by the next.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();

        public UpdateValidationScript()
        { }
    }
}
