/*
 * Supplies RunMasterQuery's Parameters as a new empty dictionary on each read, so its query runs
 * with no bound values.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._3._7.Scripts
{
   public partial class RunMasterQuery : IUpdateScripts, IBatchScript
    {
        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }         
        }
    }
}
