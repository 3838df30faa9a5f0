/*
 * Reads the user-defined field definitions registered for one table from _rtblUserDict and maps
 * each row to an EvolutionUserDefinedField. The table name is bound as the @name parameter, not
 * spliced into the SQL text.
 */
using System.Collections.Generic;
using Lordenix.AData.Services;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.UserDefinedField;
using EvolutionLibrary.Contracts.Services.UserDefinedField;

namespace EvolutionLibrary.Services.UserDefinedField
{
	public class BaseUserDefinedFieldService : IEvolutionUserDefinedFieldService
	{
		public IEnumerable<EvolutionUserDefinedField> GetUserDefinedFieldDefinitions(string tableName)
		{
			// The match on cTableName is an equality test, and only the listed columns are
			// selected for mapping.
			var fieldsResult = EvolutionCoreProvider.CoreFetcher().Database.FillTable($@"SELECT 
				cFieldName
				, cFieldDescription
				, iFieldType
				, iFieldSize
				, iFieldIndex
				, cTableName
				, cLookupOptions
				, bForceValue
				, cDefaultValue
				, iPageIndex
				, cPagename
				, iFieldDecimals
				FROM _rtblUserDict
				WHERE cTableName = @name", new Dictionary<string, object>
			{
				{"@name", tableName}
			});
			return fieldsResult.MapTo<EvolutionUserDefinedField>();
		}
	}
}
