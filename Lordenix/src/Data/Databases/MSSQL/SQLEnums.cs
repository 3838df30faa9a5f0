using System;

using System.Collections.Generic;

using System.Linq;

using System.Reflection;

using System.Text;
using Lordenix.Data.Databases.MSSQL;

namespace Lordenix.Data.Databases.MSSQL
{
    public class SQLEnums
    {
        /// <summary>
        /// Extracts all Enums contained in given assemblies and stores them in the provided database
        /// </summary>
        /// <param name="database">Database to store the enums. If the database does not contained the table it will be created</param>
        /// <param name="assemblies">Assemblies to Scan</param>
        public static void SaveEnums(IDatabaseObject database, params Assembly[] assemblies)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }
            
            try
            {
                var query = CreateTableQuery("_as_enums") + "\n\r" + TruncateTableQuery("_as_enums") + "\n\r" + InsertEnumsQuery("_as_enums", GetAllEnumTypesFromAssemblies(assemblies));
                database.Run(query);
            }
            catch (LordenixDatabaseException databaseException)
            {
                throw databaseException;
            }
        }

        /// <summary>
        /// Builds the query that creates the given table, if missing, with the following schema
        /// ID: Identity, CreatedOnDate, LastModificationDate, EnumType, EnumName, EnumValue
        /// </summary>
        /// <param name="tableName">Name of the table to create</param>
        private static string CreateTableQuery(string tableName)
        {
            return string.Format(@"IF  NOT EXISTS (SELECT * FROM sys.tables
WHERE name = N'{0}' AND type = 'U')

	BEGIN
	CREATE TABLE {0}(
			ID int IDENTITY(1,1) PRIMARY KEY,
			CreatedOnDate DateTimeOffset(7),
			LastModificationDate DateTimeOffset(7),
			EnumType varchar(100),
			EnumName varchar(100),
			EnumValue bigInt
	)
END
", tableName);
        }
        private static string TruncateTableQuery(string tableName)
        {
            return string.Format("TRUNCATE TABLE {0}", tableName);
        }

        private static string InsertEnumsQuery(string tableName, List<Type> enums)
        {
            StringBuilder enumValuesStringBuilder = new StringBuilder();

            foreach (var enumVariable in enums)
            {
                foreach (var enumitem in enumVariable.GetEnumValues())
                {
                    enumValuesStringBuilder.Append(string.Format(@"INSERT INTO {0}(CreatedOnDate, LastModificationDate, EnumType, EnumName, EnumValue)
VALUES (SYSUTCDATETIME(), SYSUTCDATETIME(), '{1}', '{2}', {3});
", tableName, enumVariable.Name, enumitem, Convert.ToInt64(enumitem)));
                }
            }

            return enumValuesStringBuilder.ToString();
        }

        private static List<Type> GetAllEnumTypesFromAssemblies(params Assembly[] assemblies)
        {
            var enumTypes = new List<Type>();

            foreach (Assembly assembly in assemblies)
            {
                try
                {
                    enumTypes.AddRange(assembly.GetTypes().Where(t => t.IsEnum && t.IsPublic));
                }
                catch (ReflectionTypeLoadException typeLoadException)
                {
                    throw typeLoadException;
                }
            }

            return enumTypes;
        }
    }
}
