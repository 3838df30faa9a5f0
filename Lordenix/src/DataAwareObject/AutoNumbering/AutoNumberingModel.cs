using System.Data;
using Lordenix.Helpers;

namespace Lordenix.DataAwareObject.AutoNumbering
{
    /// <summary>
    /// AutoNumberingModel. Basic model definition for the autonumbering. Includes the specific field attributes that are
	/// required so the framework can create a database table and columns for it. 
    /// </summary>
    [TableName("_as_AutoNumberingModel", false)]
    public class AutoNumberingModel : DataAwareObject
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="AutoNumberingModel"/> class.
		/// </summary>
		/// <param name="core">The core.</param>
        public AutoNumberingModel(LordenixCore core) : base(core) { }

		/// <summary>
		/// Gets or sets the name of the type.
		/// </summary>
		/// <value>
		/// The name of the type.
		/// </value>
        [SizeConstraint(255)]
        public string TypeName { get; set; }

		/// <summary>
		/// Gets or sets the pre fix.
		/// </summary>
		/// <value>
		/// The pre fix.
		/// </value>
        [SizeConstraint(10)]
        public string PreFix { get; set; }

		/// <summary>
		/// Gets or sets the post fix.
		/// </summary>
		/// <value>
		/// The post fix.
		/// </value>
        [SizeConstraint(10)]
        public string PostFix { get; set; }

		/// <summary>
		/// Gets or sets the padding character.
		/// </summary>
		/// <value>
		/// The padding character.
		/// </value>
        [SizeConstraint(1)]
        public string PaddingCharacter { get; set; }

		/// <summary>
		/// Gets or sets the post padding.
		/// </summary>
		/// <value>
		/// The post padding.
		/// </value>
        public int PostPadding { get; set; }

		/// <summary>
		/// Gets or sets the current number.
		/// </summary>
		/// <value>
		/// The current number.
		/// </value>
        public int CurrentNumber { get; set; }

		/// <summary>
		/// Loads the model from type name.
		/// </summary>
		/// <param name="typeName">Name of the type.</param>
		public void LoadFromTypeName(string typeName)
        {
            // Looks up the stored numbering state for this type name. The name is passed as a
            // parameter; the table name comes from the model.
            string sql = $"select * from {tableName} where TypeName = @typeName";
            DataTable dt = core.Database.FillTable(sql, new System.Collections.Generic.Dictionary<string, object>
            {
                {"@typeName", typeName}
            });

            // With no stored row, only TypeName is set. Prefix, padding and CurrentNumber keep
            // their current values, which on a new instance means null strings and zero counters.
            if (dt.Rows.Count == 0)
            {
                TypeName = typeName;
                return;
            }

            // If several rows share the type name, only the first returned row is loaded, and
            // every mapped property is overwritten from it.
            LoadFromDataRow(dt.Rows[0], true);
        }

    }
}
