/*
 * A persisted record of a budget type's status for one year, saved through the DataAwareObject
 * base. StatusMessages is marked to be ignored, so it stays in memory only, and it starts as an
 * empty list so callers can add to it without a null check.
 */
using System.Collections.Generic;
using Lordenix;
using Lordenix.DataAwareObject;
using ElriDex.Models;
using Lordenix.Helpers;
using static BudgetModule.BLL.Enums.Enums;

namespace BudgetModule.BLL.Models
{
	[TableNameAttribute("_as_DORDERA_BudgetingLog")]
	public class BudgetTypeStatusModel : DataAwareObject
	{
		[IgnoreProperty]
		public List<string> StatusMessages { get; set; } = new List<string>();
		
		/// <summary>
		/// Takes its core from the shared provider helper; the other constructor lets a caller pass
		/// one in.
		/// </summary>
		public BudgetTypeStatusModel() : base(ModelCoreProviderHelper.CoreFetcher())
		{
		}

		public BudgetTypeStatusModel(LordenixCore core) : base(core)
		{
		}

		public long YearId { get; set; }
		public long BudgetTypeId { get; set; }
		public string BudgetTypeName { get; set; }
		public BudgetTypeStatus Status { get; set; }
		public bool IsActive { get; set; }
		public bool ClearPreviousBudgets { get; set; }
		public string BudgetActionType { get; set; }
		public long AuthenticatedUser { get; set; }
		public bool BudgetTypeIsOuterYear { get; set; }
		public bool IncludeVirements { get; set; }
	}
}
