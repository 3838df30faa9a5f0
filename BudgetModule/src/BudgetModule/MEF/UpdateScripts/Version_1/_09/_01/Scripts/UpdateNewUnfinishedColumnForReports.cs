/*
 * Update script with run order 1 that sets the Unfinished column on report datasources and report
 * models to @default wherever it is null, leaving rows that already hold a value untouched.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._01.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateNewUnfinishedColumnForReports : IUpdateScripts
    {
        public int UpdateScriptRunOrder { get { return 1; } }
        public string UpdateScriptName { get { return "Update the unfinished column created by the new report module"; } }

        public string UpdateScriptQuery
        {
            get
            {
                return @"UPDATE dbo._as_RPM_Datasource
SET
	Unfinished = @default
WHERE Unfinished IS NULL

UPDATE dbo._as_RPM_ReportModel
SET
	Unfinished = @default
WHERE Unfinished IS NULL";

            }

            
        }

        public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>() {
            {"@default", 0 }
        }; } }
    }
}
