/*
 * Holds the per-column settings that TableCreator reads when it writes column SQL. AllowNull
 * starts true and is forced off for primary keys.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.Data.Databases.DatabaseCreation
{
    [ExcludeFromCodeCoverage]
    public class ColumnRules
    {
        private bool allowNull = true;

        public int Size { get; set; }

        public bool Unique { get; set; }

        public bool IsUnicode { get; set; }

        public bool PrimaryKey { get; set; }

        public bool AutoIncrement { get; set; }

        public int DecimalPrecision { get; set; }

        public int DecimalScale { get; set; }

        /// <summary>
        /// Reads false whenever PrimaryKey is set but keeps the stored value. With AllowNull true
        /// and PrimaryKey true it reads false, and clearing PrimaryKey makes it read true again.
        /// </summary>
        public bool AllowNull
        {
            get
            {
                return this.PrimaryKey == false ? this.allowNull : false;
            }

            set
            {
                this.allowNull = value;
            }
        }

        public object DefaultValue { get; set; }
    }
}
