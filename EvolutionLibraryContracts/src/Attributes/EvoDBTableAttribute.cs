using System;

namespace EvolutionLibrary.Contracts.Attributes
{
	/// <summary>
	/// Names the Evolution table a model maps to and its key field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class EvoDBTableAttribute : Attribute
	{
		public EvoDBTableAttribute(string tableName)
		{
			TableName = tableName;
		}

		public string TableName { get; }

		public string KeyFieldName { get; set; }

		public string ParentTableName { get; set; }

		public string SequenceFieldName { get; set; }
	}
}
