/*
 * Groups TableMapper instances under a database name. The list is created once, and only its
 * contents change because the property has no setter.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Databases.DatabaseCreation
{
    [ExcludeFromCodeCoverage]
    public class DatabaseMapper
    {
        private readonly List<TableMapper> tableMapper;

        public DatabaseMapper()
        {
            this.tableMapper = new List<TableMapper>();
        }

        public List<TableMapper> TableMapper
        {
            get
            {
                return this.tableMapper;
            }
        }

        public string Name { get; set; }
    }
}
