/*
 * Supplies this update script's parameters, which are always an empty set.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;


namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._24.Scripts
{
    public partial class UpdateDatabaseValidationScript : IUpdateScripts
    {
        /// <summary>
        /// The getter builds a new dictionary on each read, so entries a caller adds are not kept.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();        
    }    
}
