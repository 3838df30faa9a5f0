/*
 * Returns the user defined field definitions for the table whose name is passed in.
 */
using System.Collections.Generic;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Services.UserDefinedField
{
	public interface IEvolutionUserDefinedFieldService
	{
		IEnumerable<EvolutionUserDefinedField> GetUserDefinedFieldDefinitions(string tableName);
	}
}
