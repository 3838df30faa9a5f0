/*
 * Builds a TableMapper from a CLR type by reflection. Each public instance property that has both
 * a getter and a setter becomes a ColumnMapper, with its rules taken from the marker attributes
 * declared below. Properties carrying the ignore attribute are left out. The returned table has no
 * Name set, and Schema keeps its default.
 */
using System;

using System.Reflection;

namespace Lordenix.Data.Databases.DatabaseCreation
{
    public static class Helpers
    {
        public static TableMapper AutoMapper(Type data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var tableMapper = new TableMapper();

            // Properties are added in the order GetProperties returns them, and that order becomes
            // the column order in the CREATE TABLE statement.
            foreach (var column in data.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
            {
                // Read-only and write-only properties are skipped, as are properties marked with
                // the ignore attribute.
                if (!column.CanRead || !column.CanWrite || column.GetCustomAttributes(typeof(DataMappingAutoMapperIgnorePropertyAttribute), true).Length > 0)
                {
                    continue;
                }

                // The Rules block is a nested initializer that sets properties on the ColumnRules
                // instance the constructor already made. AllowNull is true only when the
                // allow-null attribute is present, which overrides the ColumnRules default of
                // true; the primary-key attribute still makes it read false. Size is 0 without a
                // size attribute, and TableCreator writes 0 as MAX. IsUnicode, the decimal
                // settings and DefaultValue are not set here.
                var columnMapper = new ColumnMapper
                                       {
                                            DataType = column.PropertyType,
                                            Name = column.Name,
                                            Rules =
                                                {
                                                    AllowNull =
                                                        column.GetCustomAttributes(typeof(DataMappingAllowNullAttribute), true).Length > 0,
                                                    AutoIncrement =
                                                        column.GetCustomAttributes(
                                                            typeof(DataMappingAutoIncementAttribute), true).Length > 0,
                                                    PrimaryKey =
                                                        column.GetCustomAttributes(
                                                            typeof(DataMappingPrimaryKeyAttribute), true).Length > 0,
                                                    Unique =
                                                        column.GetCustomAttributes(typeof(DataMappingUniqueAttribute), true)
                                                            .Length > 0,
                                                    Size =
                                                        column.GetCustomAttributes(typeof(DataMappingSizeAttribute), true).Length == 0
                                                            ? 0
                                                            : ((DataMappingSizeAttribute)
                                                               column.GetCustomAttributes(
                                                                   typeof(DataMappingSizeAttribute), true)[0]).Size
                                                }
                                        };

                tableMapper.Columns.Add(columnMapper);
            }

            return tableMapper;
        }
    }

    /// <summary>
    /// Supplies the length that AutoMapper copies into ColumnRules.Size, and only one is allowed
    /// per property.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataMappingSizeAttribute : Attribute
    {
        private readonly int size;

        public DataMappingSizeAttribute(int size)
        {
            this.size = size;
        }

        public int Size
        {
            get
            {
                return this.size;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataMappingUniqueAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataMappingPrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataMappingAutoIncementAttribute : Attribute
    {
    }

    /// <summary>
    /// Without this marker AutoMapper sets AllowNull to false, so a column of an ordinary mapped
    /// type is created NOT NULL.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataMappingAllowNullAttribute : Attribute
    {
    }

    /// <summary>
    /// AutoMapper skips any property carrying this marker.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DataMappingAutoMapperIgnorePropertyAttribute : Attribute
    {
    }
}
