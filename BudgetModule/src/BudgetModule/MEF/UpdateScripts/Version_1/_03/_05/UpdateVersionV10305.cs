/*
 * Groups the four 1.03.05 scripts under database version 1 and decides whether they apply. The
 * constructor fills UpdateScripts. CanRunUpdateScripts sends one scalar batch to SQL Server. That
 * batch returns 1 only when both _as_DORDERA_Sdbip and _as_DORDERA_SegmentModel exist and
 * SegmentModel's BreakDownAllowed column still has DATA_TYPE 'bit'. Every other path selects 0.
 */
using Lordenix.Helpers;
using Lordenix.Helpers.Update.Abstracts;
using Lordenix.Helpers.Update.Interfaces;

using BudgetModule.MEF.UpdateScripts.Version_1._03._05.Scripts;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._03._05
{
    [ExcludeFromCodeCoverage]
    public class UpdateVersionV10305 : UpdateVersion
    {
        public UpdateVersionV10305()
        {
            InitUpdateScripts();
        }

        private void InitUpdateScripts()
        {
            // The list order matches the scripts' run order values 1 to 4: ScoaId, then
            // Breakdown1, 2 and 3.
            UpdateScripts = new List<IUpdateScripts>
            {
                new ScriptUpdateScoaId(),
                new ScriptUpdateBreakdown1(),
                new ScriptUpdateBreakdown2(),
                new ScriptUpdateBreakdown3()
            };
        }

        public override string ApplicationVersion => "1.03.05";

        public override int DatabaseVersion => 1;

        public override bool CanRunUpdateScripts()
        {
            // After these scripts drop the bit column and rename the varchar one, DATA_TYPE is no
            // longer 'bit', so this check returns false on any later call.
            return
                ModelCoreProviderHelper.CoreFetcher().Database
                                                     .RunScalar<int>(@"
IF EXISTS (SELECT * FROM sys.tables WHERE name = '_as_DORDERA_Sdbip')
BEGIN	
	IF EXISTS (SELECT * FROM sys.tables WHERE name = '_as_DORDERA_SegmentModel')
	BEGIN
	IF EXISTS (SELECT * 
	FROM INFORMATION_SCHEMA.COLUMNS
	WHERE 
	 TABLE_NAME = '_as_DORDERA_SegmentModel' AND 
	 COLUMN_NAME = 'BreakDownAllowed' AND
	 DATA_TYPE = 'bit')
	BEGIN
	SELECT 1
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
	END
	ELSE
			BEGIN
				SELECT 0
			END
") == 1;
        }
    }
}
