/*
 * Adds the UseDatasource bit column to dbo._as_DSHM_DashboardWidget as part of the 1.09.01 update.
 * It does so only when sys.columns shows the table lacks that column, so a repeat run leaves the
 * schema as it is and does not fail.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace BudgetModule.MEF.UpdateScripts.Version_1._09._01.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DashboardCheckCreateUseDatasourceColumn : IUpdateScripts
    {
        public int UpdateScriptRunOrder { get { return 2; } }

        public string UpdateScriptName { get { return "Script to check and create the new UseDatasource column"; } }

        public string UpdateScriptQuery
        {
            get
            {

                return @"
IF NOT EXISTS (SELECT 1 FROM sys.columns 
		  WHERE Name = N'UseDatasource'
		  AND Object_ID = Object_ID(N'dbo._as_DSHM_DashboardWidget'))
BEGIN
	-- Column Exists
	ALTER TABLE _as_DSHM_DashboardWidget
	ADD UseDatasource bit
END";
            }
        }

        /// <summary>
        /// A fresh empty dictionary is returned on each read, because the query takes no
        /// parameters.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
