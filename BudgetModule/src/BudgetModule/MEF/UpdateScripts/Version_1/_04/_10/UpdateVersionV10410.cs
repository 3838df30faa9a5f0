/*
 * Runs the breakdown-prefix script for database version 3, but only while that setting is blank.
 * The query returns the stored BreakdownPrefix value, or an empty string when the row or the
 * settings table is missing.
 */
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.MEF.UpdateScripts.Version_1._04._10.Scripts;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._10
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10410 : UpdateVersion
    {
        public UpdateVersionV10410()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            UpdateScripts = new List<IUpdateScripts>
            {
                new ScriptUpdateBreakdownPrefix()
            };
        }

        public override string ApplicationVersion => "1.04.10";

        public override int DatabaseVersion => 3;

        public override bool CanRunUpdateScripts()
        {
            // A null, empty or whitespace-only result permits the run. Any prefix already stored
            // blocks it, so an existing template is never overwritten here.
            return
                string.IsNullOrWhiteSpace(
                    ModelCoreProviderHelper.CoreFetcher().Database
                    .RunScalar<string>(@"
IF EXISTS (SELECT * FROM sys.tables WHERE name = '_as_DORDERA_Settings')
BEGIN	
   SELECT COALESCE((SELECT Value FROM _as_DORDERA_Settings WHERE [Name] = 'BreakdownPrefix'), '')
END
ELSE
BEGIN
	SELECT ''
END
"));
        }
    }
}
