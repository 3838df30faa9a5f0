/*
 * Bundles the two 1.04.03 short-code scripts for database version 2. CanRunUpdateScripts returns
 * true only when _as_DORDERA_AccountExtension and _as_DORDERA_SegmentModel both exist and
 * SegmentModel holds at least one row. If either table is missing, the query selects 0.
 */
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.MEF.UpdateScripts.Version_1._04._03.Scripts;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._03
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10403 : UpdateVersion
    {
        public UpdateVersionV10403()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // ScriptUpdateShortCodes comes first, matching its run order 1, ahead of the general
            // ledger script at 2.
            UpdateScripts = new List<IUpdateScripts>
            {
                new ScriptUpdateShortCodes(),
                new ScriptUpdateEvolutionShortCodes()
            };
        }

        public override string ApplicationVersion => "1.04.03";

        public override int DatabaseVersion => 2;

        public override bool CanRunUpdateScripts()
        {
            // An empty SegmentModel table gives a COUNT(*) of 0, so the check also returns false
            // when there are no segment rows to refresh.
            return
                ModelCoreProviderHelper.CoreFetcher().Database
                                                     .RunScalar<int>(@"
IF EXISTS (SELECT * FROM sys.tables WHERE name = '_as_DORDERA_AccountExtension')
BEGIN	
	IF EXISTS (SELECT * FROM sys.tables WHERE name = '_as_DORDERA_SegmentModel')
		 BEGIN
			SELECT COUNT(*) FROM _as_DORDERA_SegmentModel
		 END
	ELSE
	BEGIN
		SELECT 0
	END
END
ELSE
BEGIN
	SELECT 0
END
") > 0;
        }
    }
}
