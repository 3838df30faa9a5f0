/*
 * Drops three columns: KpiId from _as_DORDERA_Kpa, and WorkflowId and WorkflowStatus from
 * _as_DORDERA_Sdbip. Each drop sits behind its own INFORMATION_SCHEMA.COLUMNS check, so a column
 * that is already gone is skipped and the script can run again without error.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DropObsoleteColumns : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 1; }
        }

        public string UpdateScriptName
        {
            get { return "Drop columns that are obsolete"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                // Each IF EXISTS block stands on its own, so a column that is missing affects only
                // its own block and not the other drops.
                return @"IF EXISTS(SELECT *
			FROM   INFORMATION_SCHEMA.COLUMNS
			WHERE  TABLE_NAME = '_as_DORDERA_Kpa'
					AND COLUMN_NAME = 'KpiId')
BEGIN
	ALTER TABLE _as_DORDERA_Kpa
	DROP COLUMN KpiId
END

IF EXISTS(SELECT *
			FROM   INFORMATION_SCHEMA.COLUMNS
			WHERE  TABLE_NAME = '_as_DORDERA_Sdbip'
					AND COLUMN_NAME = 'WorkflowId')
BEGIN
	ALTER TABLE _as_DORDERA_Sdbip
	DROP COLUMN WorkflowId
END

IF EXISTS(SELECT *
			FROM   INFORMATION_SCHEMA.COLUMNS
			WHERE  TABLE_NAME = '_as_DORDERA_Sdbip'
					AND COLUMN_NAME = 'WorkflowStatus')
BEGIN
	ALTER TABLE _as_DORDERA_Sdbip
	DROP COLUMN WorkflowStatus
END";
            }
        }
        public Dictionary<string, object> Parameters
        {
            // A new empty dictionary is returned on each read because the query takes no
            // parameters.
            get { return new Dictionary<string, object>(); }
        }

        
    }
}
