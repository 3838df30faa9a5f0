/*
 * Supplies an update script that removes three stored procedures from the current database if they
 * exist. It binds no parameters, so later scripts in the same update can create those procedures
 * afresh.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._17.Scripts
{
	[ExcludeFromCodeCoverage]
	public class DropStoredProcedures : IUpdateScripts
	{
		public int UpdateScriptRunOrder
		{
			get
			{
				// Reports run order 2. UpdateVersion21117 also lists this script second, straight
				// after UpdateColumnLengths.
				return 2;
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
				// Each IF EXISTS checks sys.objects for a SQL (P) or CLR (PC) procedure of that
				// name before dropping it. The script therefore runs without error whether or not
				// each procedure is present.
				return @"
IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_SwitchDORDERAVersionSCOA') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_SwitchDORDERAVersionSCOA

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_DORDERA_UpdateAccountTypes') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_DORDERA_UpdateAccountTypes

IF EXISTS ( SELECT  * FROM  sys.objects WHERE   object_id = OBJECT_ID(N'_as_sp_AutoCertainMapper') AND type IN ( N'P', N'PC' ) ) 
DROP PROCEDURE _as_sp_AutoCertainMapper
";
			}
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				// A new empty dictionary is returned on each read, since the query uses no @
				// placeholders.
				return new Dictionary<string, object>();
			}
		}
	}
}
