/*
 * Gives the RunMasterQuery update script its Parameters, which holds no entries.
 */
using System.Collections.Generic;
using System.Web;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._4.Scripts
{
    public partial class RunMasterQuery : Lordenix.Helpers.Update.Interfaces.IUpdateScripts, IBatchScript
    {
        /// <summary>
        /// A new empty dictionary is built on every read, so entries a caller adds are not kept.
        /// </summary>
        public Dictionary<string, object> Parameters => new Dictionary<string, object>();
    }
}
