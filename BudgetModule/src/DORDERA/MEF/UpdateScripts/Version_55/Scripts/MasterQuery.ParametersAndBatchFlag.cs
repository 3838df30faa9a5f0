/*
 * Supplies MasterQuery's parameter set as a new empty dictionary on every read and reports the
 * class as a batch script.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.MEF.UpdateScripts;

// ReSharper disable once CheckNamespace
namespace DORDERA.MEF.UpdateScripts.Version_55.Scripts
{
    public partial class MasterQuery : IUpdateScripts, IBatchScript
    {
		public Dictionary<string, object> Parameters => new Dictionary<string, object>();
		public bool IsBatchScript => true;
	}
}
