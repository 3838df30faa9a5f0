using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Lordenix.Data.Databases.DatabaseCreation
{
    [ExcludeFromCodeCoverage]
    public class TableMapper
    {
        private readonly List<ColumnMapper> _columns;        

        /// <summary>
        /// The default scheme is DBO
        /// This property allows it to be overridden by other scheme names, for example Sales.
        /// This will create a table with the name Sales.TemplateDetail for example.
        /// </summary>
        public string Schema { get; set; } = "dbo";

        public TableMapper()
        {
            // The list is created once and Columns has no setter, so callers add columns in place.
            _columns = new List<ColumnMapper>();            
        }

        public string Name { get; set; }

        public List<ColumnMapper> Columns
        {
            get
            {
                return this._columns;
            }
        }

        /// <summary>
        /// A null Name formats as empty, for example " - Columns: 3".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - Columns: {1}", this.Name, this._columns.Count);
        }

        
    }
}
