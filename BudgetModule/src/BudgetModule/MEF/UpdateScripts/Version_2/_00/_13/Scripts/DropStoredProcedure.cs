/*
 * Supplies an update script with run order 1. Its T-SQL drops two stored procedures only if
 * sys.objects lists them as SQL (P) or CLR (PC) procedures, so a rerun does not fail.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._00._13.Scripts
{
	[ExcludeFromCodeCoverage]
	public class DropStoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
	{
		public int UpdateScriptRunOrder => 1;

		public string UpdateScriptName => "Drop the stored procedures we are going to update";

		public string UpdateScriptQuery => @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_YearEndBudgetType') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_YearEndBudgetType

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_ValidateDatabase6_2') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_ValidateDatabase6_2
";
		/// <summary>
		/// Each read builds a new, empty dictionary, since the query uses no parameters.
		/// </summary>
		public Dictionary<string, object> Parameters => new Dictionary<string, object>();
	}
}
