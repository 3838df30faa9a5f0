/*
 * Derives the name and column layout of the link table for a many-to-many relation. The name puts
 * the application name, with spaces turned to underscores, and a parent table name into
 * "_as_{0}_{1}". DataAwareObjectGuid builds one of these for each many-to-many property and passes
 * its mapping to CreateTable.
 */
using Lordenix.Data.Databases.DatabaseCreation;
using Lordenix.Helpers.Extentions;
using System;
using System.Collections.Generic;

namespace Lordenix.DataAwareObject
{
    public struct ManyFormatter
    {
        private readonly string tableName;
        private readonly Type ownType;
        private readonly Type foreignType;

        public ManyFormatter(LordenixCore core, Type parentType, Type ownType, Type foreignType)
        {
            var format = "_as_{0}_{1}";

            this.foreignType = foreignType;
            this.ownType = ownType;
            // The parent instance is created only to supply the application name and its short
            // table name.
            DataAwareObject parent = Activator.CreateInstance(parentType, core) as DataAwareObject;

            // Both branches build the same string, so the name does not depend on which of ownType
            // and foreignType sorts first.
            if (string.Compare(ownType.Name, foreignType.Name) == 1)
            {
                // Like the other constructor, this one replaces spaces in the application name with underscores.
                tableName = string.Format(format, parent.LinkedLordenixCore.ApplicationName.Replace(' ', '_'), parent.GetShortTableName());
            }
            else
            {
                tableName = string.Format(format, parent.LinkedLordenixCore.ApplicationName.Replace(' ', '_'), parent.GetShortTableName());
            }
        }

        public ManyFormatter(string parentTableName, Type ownType, Type foreignType)
        {
            var format = "_as_{0}_{1}";
            var prefix = "_as_{0}_";
            this.foreignType = foreignType;
            this.ownType = ownType;
            // Unlike the first constructor, this one creates ownType through its parameterless
            // constructor and takes the core from that instance.
            DataAwareObject parent = Activator.CreateInstance(ownType) as DataAwareObject;

            prefix = string.Format(prefix, parent.LinkedLordenixCore.ApplicationName.Replace(' ', '_'));

            // Stripping the prefix keeps it from being doubled: with application "My App",
            // "_as_My_App_Orders" becomes "Orders" and is formatted back to "_as_My_App_Orders",
            // the same as passing "Orders". The match ignores case.
            if (parentTableName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                parentTableName = parentTableName.Substring(prefix.Length);
            }

            if (string.Compare(ownType.Name, foreignType.Name) == 1)
            {
                tableName = string.Format(format, parent.LinkedLordenixCore.ApplicationName.Replace(' ', '_'), parentTableName);
            }
            else
            {
                tableName = string.Format(format, parent.LinkedLordenixCore.ApplicationName.Replace(' ', '_'), parentTableName);
            }
        }

        public TableMapper GetTableMapping(LordenixCore lordenixCore)
        {
            var tmap = new TableMapper();
            tmap.Name = tableName;

            // The link table keys its own rows with an auto-increment long, unlike the Guid ID
            // that DataAwareObjectGuid maps for its tables.
            ColumnMapper primarykey = new ColumnMapper() { DataType = typeof(long), Name = "ID" };
            primarykey.Rules.PrimaryKey = true;
            primarykey.Rules.AutoIncrement = true;

            tmap.Columns.Add(primarykey);

            tmap.Columns.AddRange(new ColumnMapper[]
            {
                new ColumnMapper()
                {
                    DataType = typeof(DateTime),
                    Name = "CreationDate"
                },
                new ColumnMapper()
                {
                    DataType = typeof(DateTime),
                    Name ="LastUpdateDate"
                }
            });
            var own = Activator.CreateInstance(ownType, lordenixCore) as DataAwareObject;
            var foreign = Activator.CreateInstance(foreignType, lordenixCore) as DataAwareObject;

            // Each key column is named from its side's short table name plus "ID" and typed long,
            // so a short name of Order gives OrderID.
            tmap.Columns.Add(new ColumnMapper()
            {
                Name = $"{own.GetShortTableName()}ID",
                DataType = typeof(long)
            });

            tmap.Columns.Add(new ColumnMapper()
            {
                Name = $"{foreign.GetShortTableName()}ID",
                DataType = typeof(long)
            });

            return tmap;
        }

        public string TableName
        {
            get { return tableName; }
        }
    }
}
