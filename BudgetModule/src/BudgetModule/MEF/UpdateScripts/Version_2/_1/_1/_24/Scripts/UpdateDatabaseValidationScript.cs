/*
 * Supplies one update-script entry through IUpdateScripts: a fixed run order of 4, a display name,
 * and SQL text read from a generated StoredProcedures member.
 */
using System.ComponentModel.Composition;
using Lordenix.Helpers.Update.Interfaces;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._24.Scripts
{
	[ExcludeFromCodeCoverage]
	public partial class UpdateDatabaseValidationScript : IUpdateScripts
	{

		public int UpdateScriptRunOrder
		{
			get { return 4; }
		}

		public string UpdateScriptName
		{
			get { return "Update the database validation script"; }
		}

		/// <summary>
		/// Each read builds a new StoredProcedures from the core fetcher's result, so the text is
		/// produced on demand rather than cached.
		/// </summary>
		public string UpdateScriptQuery => new BudgetModule.StoredProcedures(Lordenix.Helpers.ModelCoreProviderHelper.CoreFetcher()).CreateDatabaseValidation62StoredProcedure;
	}
}
