/*
 * Supplies an update script that removes three stored procedures if they are present. It exposes
 * the SQL, a display name, run order 1 and an empty parameter set through IUpdateScripts.
 */
using System.Collections.Generic;
using Lordenix.Helpers.Update.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._24.Scripts
{
	[ExcludeFromCodeCoverage]
	public class DropStoredProcedures : IUpdateScripts
    {
		#region Interface members

		public int UpdateScriptRunOrder { get { return 1; } }

		public string UpdateScriptName
		{
			get { return "Drop the stored procedures we are going to update"; }
		}

		public string UpdateScriptQuery
		{
			get
			{
				// Each DROP is guarded by a sys.objects lookup on type P (SQL procedure) or PC
				// (CLR procedure), so a procedure that is absent is skipped and rerunning the
				// batch does not fail.
				return 
@"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _as_sp_YearEndBudgetType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE object_id = OBJECT_ID(N'_as_sp_PushBudgetsToSage') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _as_sp_PushBudgetsToSage

IF EXISTS ( SELECT  * FROM  sys.objects WHERE object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
	DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2
";
			}
		}

		public Dictionary<string, object> Parameters
		{
			get { return new Dictionary<string, object>(); }
		}

		#endregion
    }
}
