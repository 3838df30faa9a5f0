using System.Collections.Generic;

namespace Lordenix.Udfs
{
    /// <summary>
    /// A model whose table carries user-defined fields; Udfs maps field name to value and
    /// PrimaryKeys maps key column to value for the row.
    /// </summary>
    public interface IUserDefinedFieldModel
    {
        string TableName { get; }

        Dictionary<string, object> Udfs { get; set; }

        Dictionary<string, object> PrimaryKeys { get; }
    }
}
