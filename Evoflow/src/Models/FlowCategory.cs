/*
 * Data-aware model for a row of _as_WF_FlowCategory with a category id and name. Each constructor
 * either takes a core or gets one from ModelCoreProviderHelper.CoreFetcher.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace Evoflow.Models
{
	[TableNameAttribute("_as_WF_FlowCategory", false)]
	public class FlowCategory : Lordenix.DataAwareObject.DataAwareObject
	{
		public int CategoryID { get; set; }
		public string CategoryName { get; set; }

		/// <summary>
		/// The parameterless form lets callers build the model without holding a core.
		/// </summary>
		public FlowCategory() : base(ModelCoreProviderHelper.CoreFetcher.Invoke())
		{
		}

		public FlowCategory(LordenixCore core) : base(core)
		{
		}

		public FlowCategory(int categoryId, string categoryName) : base(ModelCoreProviderHelper.CoreFetcher.Invoke())
		{
			this.CategoryID = categoryId;
			this.CategoryName = categoryName;
		}

		public FlowCategory(LordenixCore core, int categoryId, string categoryName) : base(core)
		{
			this.CategoryID = categoryId;
			this.CategoryName = categoryName;
		}
	}
}
