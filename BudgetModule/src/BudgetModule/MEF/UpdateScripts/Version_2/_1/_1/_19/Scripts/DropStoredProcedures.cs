using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._19.Scripts
{
	[ExcludeFromCodeCoverage]
	public class DropStoredProcedures : IUpdateScripts
	{
		public int UpdateScriptRunOrder
		{
			get
			{
				// Run order 1 places this ahead of UpdateBudgetPushProcedure, which reports 2. Its
				// CREATE PROCEDURE would fail if the old procedure were still there.
				return 1;
			}
		}

		public string UpdateScriptName
		{
			get
			{
				return "Drop the stored procedures we are going to update";
			}
		}

		public string UpdateScriptQuery
		{
			get
			{
				return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_PushBudgetsToSage') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _as_sp_PushBudgetsToSage
";
			}
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				return new Dictionary<string, object>();
			}
		}
	}
}
