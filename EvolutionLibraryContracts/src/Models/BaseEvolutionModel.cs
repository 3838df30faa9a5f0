/*
 * Base for models backed by one database table: each subclass names its table and primary-key
 * columns, and user-defined field values live in a dictionary keyed by field name.
 * LoadUdfsFromDataRow gets the field definitions for the model's table from GetUdfsForTable and
 * lets each definition read its own value from the row. Definitions for every table come from one
 * query and are cached for five minutes per connection string, then filtered by table name on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using Lordenix.Data.Databases;
using EvolutionLibrary.Contracts.Extensions;
using EvolutionLibrary.Contracts.Helpers;
using EvolutionLibrary.Contracts.Models.StockItem;
using EvolutionLibrary.Contracts.Models.UserDefinedField;

namespace EvolutionLibrary.Contracts.Models
{
    public abstract class BaseEvolutionModel
    {
        public Dictionary<string, object> Udfs { get; set; }

        protected BaseEvolutionModel()
        {
            Udfs = new Dictionary<string, object>();
        }

        public abstract string TableName { get; }

        public abstract Dictionary<string, object> PrimaryKeys { get; }

        internal virtual void LoadUdfsFromDataRow(IEvolutionUserDefinedFieldModel result, System.Data.DataRow row)
        {
            // Udfs has a public setter and may have been set to null, so it is recreated before
            // any value is written.
            if (result.Udfs == null)
                result.Udfs = new Dictionary<string, object>();

            var udfs = GetUdfsForTable(result);

            for (int i = 0; i < udfs.Count(); i++)
            {
                // An entry with the same field name is overwritten, so loading a second row
                // replaces the earlier values.
                result.Udfs[udfs.ElementAt(i).CFieldName] = udfs.ElementAt(i).GetValue(row);
            }
        }

        private IEnumerable<EvolutionUserDefinedField> GetUdfsForTable(IEvolutionUserDefinedFieldModel udfModel)
        {
            var db = EvolutionCoreProvider.CoreFetcher().Database;
            var cache = MemoryCache.Default;
            IEnumerable<EvolutionUserDefinedField> userDefinedFields;

            // The cache key includes the connection string, so two databases never share one
            // cached list of definitions.
            if (cache.Contains("EvolutionUdfsCache_" + db.Connection.GetConnectionString()))
            {
                userDefinedFields = cache.Get("EvolutionUdfsCache_" + db.Connection.GetConnectionString()) as IEnumerable<EvolutionUserDefinedField>;
            }
            else
            {
                // Absolute expiry: five minutes after loading, the next call queries again, so
                // newly added definitions show up within that time.
                var cacheLength = DateTimeOffset.UtcNow.AddMinutes(5);
                var sql = "SELECT cFieldName, cTableName, iFieldType, cDefaultValue FROM dbo._rtblUserDict rud";
                var result = EvolutionCoreProvider.CoreFetcher().Database.FillTable(sql, new Dictionary<string, dynamic>
                {
                    {"@tableName", udfModel.TableName}
                });
                userDefinedFields = result.MapTo<EvolutionUserDefinedField>();
                cache.Set("EvolutionUdfsCache_" + db.Connection.GetConnectionString(), userDefinedFields, cacheLength);
            }

            // The match ignores case, so a definition stored with table name 'stkitem' is returned
            // for a model whose TableName is 'StkItem'.
            return userDefinedFields.Where(udf => string.Compare(udf.CTableName, udfModel.TableName, StringComparison.InvariantCultureIgnoreCase) == 0);
        }
    }
}
