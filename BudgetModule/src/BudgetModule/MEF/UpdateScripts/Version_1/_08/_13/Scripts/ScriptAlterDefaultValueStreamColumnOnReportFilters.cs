/*
 * Widens DefaultValueStream on _as_RPM_ReportFilters to VARCHAR(MAX) with a plain ALTER COLUMN
 * that takes no parameters. Its run order of 9 makes it the last of the 1.08.13 scripts.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers.Update.Interfaces;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._08._13.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptAlterDefaultValueStreamColumnOnReportFilters : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 9;

        public string UpdateScriptName => "Update the default value steram type to varchar(max)";

        public string UpdateScriptQuery => @"ALTER TABLE _as_RPM_ReportFilters
ALTER COLUMN DefaultValueStream VARCHAR(MAX)";
        public Dictionary<string, object> Parameters => new Dictionary<string, object>() { };
    }
}
