/*
 * Builds the OData EDM model from two sources: CLR types marked with ODataAttribute, and entity
 * sets generated at runtime from SQL Server views. Views and per-type configuration actions are
 * registered beforehand in static dictionaries through ConfigureView(s) and ConfigureEntityType,
 * so those calls must come before GetEdmModel. For each configured view, SQL generates C# class
 * source from the view's columns. The sources are compiled in memory, and the types are added both
 * to the OData builder and to LordenixDbContext's entity configuration. Compiled types sit in the
 * DbViews namespace, which the view routing convention uses to recognise them.
 */
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Data.Queryable;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Models.Exceptions;
using Microsoft.AspNet.OData.Builder;
using Microsoft.CSharp;
using Microsoft.OData.Edm;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace TorviVan.OData
{
    public class ODataModelBuilderHelper
    {
        /// <summary>
        /// Each value is an Action over the configuration returned by the builder's
        /// EntityType&lt;T&gt;. It is stored as object because T differs per key, and GetEdmModel
        /// invokes it by reflection.
        /// </summary>
        public static Dictionary<Type, object> EntityTypeConfigurations { get; private set; } = new Dictionary<Type, object>();

        /// <summary>
        /// Maps view name to key column name, ignoring case; registering the same view twice in any
        /// casing throws from Dictionary.Add.
        /// </summary>
        public static Dictionary<string, string> ViewConfigurations { get; private set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        public static List<Type> CompiledTypes { get; private set; } = new List<Type>();

        public const string VIEW_NAMESPACE = "DbViews";

		public IEdmModel GetEdmModel()
		{
		    var builder = new ODataConventionModelBuilder();
            // Only the first available core's database is used to find views; with no core, the
            // model comes back with no entity sets.
            var lordenixCore = WebApiCore.GetInstance().GetAvailableCores().FirstOrDefault();
		    builder.EnableLowerCamelCase();
            if (lordenixCore == null)
            {
                return builder.GetEdmModel();
            }

            RegisterViews(builder, lordenixCore.Database);

			IEnumerable<Type> listOfExposedTypes = new EdmModelHelper().GetExposedTypes();

            List<Type> typesToRegister = new List<Type>();
			foreach (Type type in listOfExposedTypes)
			{
				// Only types carrying an ODataAttribute are registered, and that attribute's
				// ControllerName becomes the entity set name.
				if (type.GetCustomAttributes().Any(a => a is ODataAttribute))
				{
					typesToRegister.Add(type);
				}
			}

            // EntitySet<T> and EntityType<T> are generic, so they are fetched once and closed over
            // each runtime type with MakeGenericMethod.
            var entitySetMethod = typeof(ODataConventionModelBuilder).GetMethod("EntitySet");
            var entityTypeMethod = typeof(ODataConventionModelBuilder).GetMethod("EntityType");
            foreach (Type typeToRegister in typesToRegister)
			{
                // Any type whose full name contains Dimension or User anywhere, namespace
                // included, is skipped.
                if (typeToRegister.FullName.Contains("Dimension") || typeToRegister.FullName.Contains("User"))
                {
                    continue;
                }
                entitySetMethod.MakeGenericMethod(typeToRegister).Invoke(builder, new object[] { typeToRegister.GetCustomAttribute<ODataAttribute>().ControllerName });
                var entityType = entityTypeMethod.MakeGenericMethod(typeToRegister).Invoke(builder, null);
				// A failing configuration action is logged and the loop moves on, so one bad
				// action does not stop the model build.
				try
				{
					if (EntityTypeConfigurations.Keys.Contains(typeToRegister))
					{
						object configAction = EntityTypeConfigurations[typeToRegister];
						configAction.GetMethodWithParameters("Invoke", 1).Invoke(configAction, new object[] { entityType });
					}
				}
				catch (Exception ex)
				{
					WebApiCore.LogException(ex, null, true, null);
				}
			}

			return builder.GetEdmModel();
		}

        void RegisterViews(ODataConventionModelBuilder builder, IDatabaseObject database)
        {
            if (!ViewConfigurations.Any())
            {
                return;
            }

            var queryForViews = @"select TABLE_NAME AS ViewName from INFORMATION_SCHEMA.VIEWS";
            var availableViews = database.FillTable(queryForViews).AsEnumerable().Select(dr => dr.FieldOrDefault<string>("ViewName"));

            List<string> viewClasses = new List<string>();
            foreach (var kvp in ViewConfigurations)
            {
                // A configured view that is missing from the database aborts the whole model
                // build, not just that view.
                if (!availableViews.Contains(kvp.Key, StringComparer.InvariantCultureIgnoreCase))
                {
                    throw new NotSupportedException($"View: {kvp.Key} is not found in the database!");
                }

                viewClasses.Add(GetClassForView(kvp.Key, kvp.Value, database));
            }


            var resultingTypes = GetCompiledViews(viewClasses.ToArray());
            foreach (var result in resultingTypes)
            {
                CompiledTypes.Add(result);

                // Views have no declared CLR class, so each compiled type is added explicitly,
                // with an entity set named after the generated class, which carries the view's
                // name.
                var entityConfig = builder.AddEntityType(result);
                entityConfig.AddedExplicitly = true;
                builder.AddEntitySet(result.Name, entityConfig);
                ODataSqlViewHelper.SetupCacheForType(result);
            }
        }

        Type[] GetCompiledViews(string[] classes)
        {
            var codeProvider = new CSharpCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.ReferencedAssemblies.Add("System.ComponentModel.DataAnnotations.dll");
            parameters.GenerateInMemory = true;
            CompilerResults results = codeProvider.CompileAssemblyFromSource(parameters, classes);

            // The Errors collection also holds warnings, so any compiler diagnostic, not only an
            // error, aborts with this message.
            if (results.Errors.Count > 0)
            {
                throw new System.NotSupportedException("An error occurred during compilation");
            }

            var resultingTypes = results.CompiledAssembly.GetTypes();

            // Registers a callback with LordenixDbContext. Given the object it receives, the
            // callback finds that object's generic Add method taking an EntityTypeConfiguration<>
            // and calls it with a new default configuration for each compiled view type.
            LordenixDbContext.ConfigureEntities(x =>
            {
                var configType = typeof(System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<>);

                var onModelCreatingMethod = x.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.IsGenericMethod && m.GetParameters()[0].ParameterType.GetGenericTypeDefinition() == configType);

                foreach (var type in resultingTypes)
                {
                    var genericConfigType = configType.MakeGenericType(type);

                    var config = Activator.CreateInstance(genericConfigType);

                    var method = onModelCreatingMethod.MakeGenericMethod(type);
                    method.Invoke(x, new object[] { config });
                }
            });

            return resultingTypes;
        }

        public static void ConfigureEntityType<T>(Action<EntityTypeConfiguration<T>> configureEntityType) where T : class
		{
			// Registering the same T twice throws from Dictionary.Add.
			EntityTypeConfigurations.Add(typeof(T), configureEntityType);
		}

        public static void ConfigureView(string viewName, string key)
        {
            ViewConfigurations.Add(viewName, key);
        }

        public static void ConfigureViews(IDictionary<string, string> viewAndKey)
        {
            foreach (var kvp in viewAndKey)
            {
                ConfigureView(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Generates the view's C# source entirely in SQL: a class in the DbViews namespace, named
        /// after the view and mapped to it with [Table], with one auto property per column in
        /// column order.
        /// </summary>
        string GetClassForView(string viewName, string key, IDatabaseObject database)
        {
            var query = $@"declare @Result varchar(max) = 'using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace ' + @ViewNamespace + ' {{
[Table(""' + Replace(@TableName, 0x1F, '') + '"")]
public class ' + Replace(@TableName, 0x1F, '') + '
{{
				'
";

            // Property names are column names with spaces turned into underscores and slashes
            // removed. SQL types map to C# types, unknown ones to string, and nullable value-type
            // columns get a ? suffix. The column whose cleaned name equals the key gets [Key].
            // Example: a nullable int column named Order Id becomes public int? Order_Id { get;
            // set; }.
            query += @"
select @Result = @Result + '
	' + IIF(IsKey = 1, '[Key]
	', '') +
	'public ' + ColumnType + NullableSign + ' ' + ColumnName + ' { get; set; }
'
from
(
	select 
		replace(replace(col.name, ' ', '_'), '/', '') ColumnName,
		column_id ColumnId,
		case typ.name 
			when 'bigint' then 'long'
			when 'binary' then 'byte[]'
			when 'bit' then 'bool'
			when 'char' then 'string'
			when 'date' then 'DateTime'
			when 'datetime' then 'DateTime'
			when 'datetime2' then 'DateTime'
			when 'datetimeoffset' then 'DateTimeOffset'
			when 'decimal' then 'decimal'
			when 'float' then 'double'
			when 'image' then 'byte[]'
			when 'int' then 'int'
			when 'money' then 'decimal'
			when 'nchar' then 'string'
			when 'ntext' then 'string'
			when 'numeric' then 'decimal'
			when 'nvarchar' then 'string'
			when 'real' then 'float'
			when 'smalldatetime' then 'DateTime'
			when 'smallint' then 'short'
			when 'smallmoney' then 'decimal'
			when 'text' then 'string'
			when 'time' then 'TimeSpan'
			when 'timestamp' then 'byte[]'
			when 'tinyint' then 'byte'
			when 'uniqueidentifier' then 'Guid'
			when 'varbinary' then 'byte[]'
			when 'varchar' then 'string'
			when 'sysname' then 'string'
			else 'string'
		end ColumnType,
		case 
			when col.is_nullable = 1 and typ.name in ('bigint', 'bit', 'date', 'datetime', 'datetime2', 'datetimeoffset', 'decimal', 'float', 'int', 'money', 'numeric', 'real', 'smalldatetime', 'smallint', 'smallmoney', 'time', 'tinyint', 'uniqueidentifier') 
			then '?' 
			else '' 
		end NullableSign,
		case
			when replace(replace(col.name, ' ', '_'), '/', '') = @ViewKey
			then 1
			else 0
		end IsKey
	from sys.columns col
		join sys.types typ on
			col.system_type_id = typ.system_type_id AND col.user_type_id = typ.user_type_id
	where object_id = object_id(@TableName)
) t
order by ColumnId

set @Result = @Result  + '
}
}'

select @Result";

			// View name, key and namespace are passed as SQL parameters rather than written into
			// the query text.
			return database.RunScalar<string>(query, new Dictionary<string, object> { { "@TableName", viewName }, { "@ViewKey", key }, { "@ViewNamespace", VIEW_NAMESPACE } });
        }
    }
}
