/*
 * Describes one column to create: a name, a CLR type and one ColumnRules instance. The constructor
 * creates the rules object, and callers change its settings in place because Rules has no setter.
 */
using System;

namespace Lordenix.Data.Databases.DatabaseCreation
{
    public class ColumnMapper
    {
        private readonly ColumnRules rules;

        public ColumnMapper()
        {
            this.rules = new ColumnRules();
        }

        public string Name { get; set; }

        public ColumnRules Rules
        {
            get
            {
                return this.rules;
            }
        }

        public Type DataType { get; set; }

        public override string ToString()
        {
            return this.Name + " - " + this.DataType.ToString();
        }
    }
}
