/*
 * Adds the Parameters member to the partial UpdateValidateDatabase script; it returns a new empty
 * dictionary on each read, so no values are bound.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_2._2._1._3.Scripts
{
    public partial class UpdateValidateDatabase : IUpdateScripts, IBatchScript
    {
		public Dictionary<string, object> Parameters { get => new Dictionary<string, object>(); }
    }
}
