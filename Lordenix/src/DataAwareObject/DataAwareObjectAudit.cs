/*
 * Writes a snapshot row to a companion "_Audit" table when a data-aware object is saved with
 * auditing on. DataAwareAudit is the entry point: it requires a linked core, reads the class's
 * AuditAttribute and hands off to DataAwareAuditCopy unless the type is None. The copy path builds
 * the audit table from the object's own table mapping with audit columns in front, skips updates
 * that change nothing, and inserts the current values with user, time, action and machine
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using Lordenix.Data.Databases;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Lordenix.DataAwareObject
{
    public static class DataAwareAudit
    {
        /// <summary>
        /// Every type but None keeps a copy of each saved row in the "_Audit" table.
        /// </summary>
        public enum AuditType
        {
            Copy,
            Audit,
            PerActiveField,
            AllAuditTypes,
            None
        }

        /// <summary>
        /// changeType becomes the AuditActionType value; the copy path matches "Insert" and
        /// "Delete" literally and treats any other string as an update.
        /// </summary>
        public static void CreateAudit(DataAwareObject data, string changeType)
        {
            if (data.LinkedLordenixCore == null)
            {
                throw new DataAwareAuditException("The Core of the data was not initialized.");
            }

            if (data.GetAttributeValue<AuditAttribute>().Type != AuditType.None)
            {
                DataAwareAuditCopy.CreateAudit(data, changeType);
            }
        }

        public static void CreateAuditTable(DataAwareObject data)
        {
            if (data.LinkedLordenixCore == null)
            {
                throw new DataAwareAuditException("The Core of the data was not initialized.");
            }

            if (data.GetAttributeValue<AuditAttribute>().Type != AuditType.None)
            {
                DataAwareAuditCopy.CreateTableIfNotExists(data.TableName + "_Audit", data);
            }
        }
    }


    public static class DataAwareAuditCopy
    {
        public static void CreateAudit(DataAwareObject data, string changeType)
        {
            var auditTable = string.Format("{0}_Audit", data.TableName);
            CreateTableIfNotExists(auditTable, data);

            // Only a positive ID is looked up; without a stored row to compare against, the audit
            // row is always written.
            if (data.ID > 0)
            {
                // A fresh instance of the same runtime type, bound to the same core, receives the
                // stored row, so the unsaved values in data stay untouched.
                var oldData = Activator.CreateInstance(data.GetType(), data.LinkedLordenixCore) as DataAwareObject;
                oldData.LoadById(data.ID);

                if (oldData.ID > 0 && (changeType != "Delete" && changeType != "Insert")) // if not delete or insert = update
                {
                    // Equality ignores the two timestamp columns, so an update that changed only
                    // those writes no audit row.
                    if (DataAwareObjectHelper.CompareDataIfEqual(data, oldData,
                            new List<string> { "CreationDate", "LastUpdateDate" }))
                    {
                        return; // no changes where found.
                    }
                }
            }

            // A creation date below the database's minimum date is replaced by the row's stored
            // CreationDate; if that query gives no DateTime, for instance when no row has this ID,
            // the minimum date itself is used.
            var creationDateFixedIfNull = data.creationDate;
            if (data.creationDate < data.LinkedLordenixCore.Database.GetSqlMinDate)
            {
                creationDateFixedIfNull = data.LinkedLordenixCore.Database
                                              .RunScalar(string.Format(
                                                  "select CreationDate from {0}.{1} where ID = {2}",
                                                  data.SchemaName, data.TableName, data.ID)) as DateTime?
                                          ?? data.LinkedLordenixCore.Database.GetSqlMinDate;
            }


            // The first four keys are audit metadata; UserID falls back to 0 when no current user
            // is set, and the time comes from DateTime.Now, which is local time.
            var stucture = new Dictionary<string, object>
            {
                {"UserID", data.LinkedLordenixCore.CurrentUser?.ID ?? 0 },
                {"AuditChangedDate", DateTime.Now },
                {"AuditActionType", changeType },
                {"AuditMachineName", Environment.MachineName},

                {"ID", data.ID },
                {"CreationDate", creationDateFixedIfNull },
                {"LastUpdateDate", data.LastUpdateDate },
                {"CreatedOnDate", data.CreatedOnDate },
                {"LastModificationDate", data.LastModificationDate },
            };

            // The dictionary is handed over already holding the audit and date keys, and the
            // insert query is built from whatever it holds afterwards.
            data.GetSavableDataStucture(false, stucture);

            var query = data.LinkedLordenixCore.Database.CreateInsertQuery(data.SchemaName, auditTable, stucture);

            data.LinkedLordenixCore.Database.Run(query);
        }

        public static void CreateTableIfNotExists(string tableName, DataAwareObject data)
        {
            var mapper = data.GetTableMapping();
            mapper.Name = tableName;

            // ID stops being the key and stops auto-incrementing because one source row can have
            // many audit rows; First throws if the mapping has no ID column.
            var idColumn = mapper.Columns.First(c => c.Name == "ID");
            idColumn.Rules.PrimaryKey = false;
            idColumn.Rules.AutoIncrement = false;


            // AuditID becomes the auto-incrementing key at position 0, followed by UserID,
            // AuditChangedDate, AuditActionType and AuditMachineName at positions 1 to 4, ahead of
            // the copied columns; these names match the keys CreateAudit fills.
            var PrimaryKey = new ColumnMapper();
            PrimaryKey.Name = "AuditID";
            PrimaryKey.DataType = typeof(long);
            PrimaryKey.Rules.PrimaryKey = true;
            PrimaryKey.Rules.AutoIncrement = true;
            mapper.Columns.Insert(0, PrimaryKey);

            mapper.Columns.Insert(1, new ColumnMapper() { DataType = typeof(long), Name = "UserID" });
            mapper.Columns.Insert(2, new ColumnMapper() { DataType = typeof(DateTime), Name = "AuditChangedDate" });
            
            var auditActionType = new ColumnMapper() { DataType = typeof(string), Name = "AuditActionType" };
            auditActionType.Rules.Size = 255;
            mapper.Columns.Insert(3, auditActionType);


            var auditMachineName = new ColumnMapper() { DataType = typeof(string), Name = "AuditMachineName" };
            auditMachineName.Rules.Size = 255;
            mapper.Columns.Insert(4, auditMachineName);

            data.LinkedLordenixCore.Database.CreateTable(mapper);
        }
    }
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class DataAwareAuditException : Exception
    {
        public DataAwareAuditException()
        {
        }

        public DataAwareAuditException(string message) : base(message)
        {
        }

        public DataAwareAuditException(string message, Exception inner) : base(message, inner)
        {
        }

        protected DataAwareAuditException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
