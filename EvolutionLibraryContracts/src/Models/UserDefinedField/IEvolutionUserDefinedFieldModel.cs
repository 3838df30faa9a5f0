using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.UserDefinedField
{
	/// <summary>
	/// A model whose table carries user defined fields, held in Udfs by field name.
	/// </summary>
	public interface IEvolutionUserDefinedFieldModel
	{
		Dictionary<string, object> Udfs { get; set; }

		string TableName { get; }

		Dictionary<string, object> PrimaryKeys { get; }
	}
}
