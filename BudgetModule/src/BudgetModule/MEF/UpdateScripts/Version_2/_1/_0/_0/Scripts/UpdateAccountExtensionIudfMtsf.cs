/*
 * Fills the IUDF and MTSF mapping code and description on every _as_DORDERA_AccountExtension row.
 * It looks up each account's segment-0 node GUID in the SCOA database's A1 schedule mapping view,
 * then matches the mapping text by name against _as_DORDERA_Iudf or _as_DORDERA_Mtsf.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lordenix.Helpers.Update.Interfaces;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._0._0.Scripts
{
    [ExcludeFromCodeCoverage]
    public class UpdateAccountExtensionIudfMtsf : IUpdateScripts
    {
        public int UpdateScriptRunOrder
        {
            get { return 6; }
        }

        public string UpdateScriptName
        {
            get { return "Update the new IUDF and MTSF columns on the account extension table"; }
        }

        public string UpdateScriptQuery
        {
            get
            {
                return @"--Update all Account Extensions
UPDATE AE
	SET AE.IudfMappingCode = M.Code,
		AE.IudfMappingDescription = M.Name

	FROM _as_DORDERA_AccountExtension AE
	LEFT JOIN _as_DORDERA_SegmentModel S0 on S0.ID = AE.SegmentModel0Id
	LEFT JOIN (
				SELECT
					SCOAID,
					Code,
					Name
				 FROM (
					SELECT
						SCOAID, 
						RIGHT(Mapping, Len(Mapping) - 17 ) as Mapping
					FROM SCOA.DBO._as_DORDERA_V_A1ScheduleMapping
						WHERE  (mapping LIKE 'I%')
						) M
				LEFT JOIN _as_DORDERA_Iudf U on U.Name = RTRIM(LTRIM(M.Mapping))
				) M on M.SCOAID = S0.NodeGuid

UPDATE AE
	SET AE.MTSFMappingCode = M.Code,
		AE.MTSFMappingDescription = M.Name

	FROM _as_DORDERA_AccountExtension AE
	LEFT JOIN _as_DORDERA_SegmentModel S0 on S0.ID = AE.SegmentModel0Id
	LEFT JOIN (
				SELECT
					SCOAID,
					Code,
					Name
				 FROM (
					SELECT
						SCOAID, 
						RIGHT(Mapping, Len(Mapping) - 17 ) as Mapping
					FROM SCOA.DBO._as_DORDERA_V_A1ScheduleMapping
						WHERE  (mapping LIKE 'M%')
						) M
				LEFT JOIN _as_DORDERA_Mtsf U on U.Name = RTRIM(LTRIM(M.Mapping))
				) M on M.SCOAID = S0.NodeGuid";
            }
        }

        public Dictionary<string, object> Parameters
        {
            get { return new Dictionary<string, object>(); }
        }
    }
}
