/*
 * Update script with run order 3 that sets the UseDatasource flag on dashboard widgets and needs
 * no parameters.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._01.Scripts
{
    [ExcludeFromCodeCoverage]
    public class DashboardSetUseDatasourceToTrue : IUpdateScripts
    {
        public int UpdateScriptRunOrder { get { return 3; } }
        public string UpdateScriptName { get { return "Script to update the newly added UseDatasource and set it to true by default"; } }

        public string UpdateScriptQuery
        {
            get
            {
                // Null flags become 1 first. The second UPDATE then sets the widget named 'Task
                // module overview' to 0, overriding the first for that name even if it had been
                // null.
                return @"
UPDATE _as_DSHM_DashboardWidget
SET UseDatasource = 1
WHERE UseDatasource IS NULL

UPDATE _as_DSHM_DashboardWidget
SET UseDatasource = 0
WHERE Name = 'Task module overview'";

            }


        }


        public Dictionary<string, object> Parameters { get { return new Dictionary<string, object>(); } }
    }
}
