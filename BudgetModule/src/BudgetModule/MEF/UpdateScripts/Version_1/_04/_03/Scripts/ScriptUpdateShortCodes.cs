/*
 * Refreshes _as_DORDERA_SegmentModel rows with SegmentNumber below 6 from SCOA_V6_1 in the SCOA
 * database. Rows are matched by SCOAId cast to text against NodeGuid. Rows without a match are
 * excluded by the WHERE clause and keep every value.
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._03.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateShortCodes : IUpdateScripts
    {
        public int UpdateScriptRunOrder => 1;
        public string UpdateScriptName => "Update short codes of the segment models";
        /// <summary>
        /// Code uses the same hyphen rule as the general ledger script. For example, 'OLD-3' with
        /// ShortCode 'N7' becomes 'N7-3' and keeps its Description, while 'OLD' becomes 'N7' and
        /// takes ShortDescription. If ShortCode is NULL, the concatenation is NULL and the old Code
        /// is kept. The SET expressions see pre-update values, so the Description test uses the old
        /// Code. Any NULL SCOA column leaves its target column as it was.
        /// </summary>
        public string UpdateScriptQuery => @"
UPDATE  Q  
SET 
--Q.Code = 
 --CASE
 -- WHEN (SELECT sv.ShortCode FROM [SCOA].[dbo].[SCOA_V6_1] sv LEFT JOIN  _as_DORDERA_SegmentModel sm on sv.AccountNumber = sm.AccountNumber WHERE sm.ID = Q.ID) is not null
 --  THEN --now new value
 --   (SELECT sv.ShortCode FROM [SCOA].[dbo].[SCOA_V6_1] sv LEFT JOIN  _as_DORDERA_SegmentModel sm on sv.AccountNumber = sm.AccountNumber WHERE sm.ID = Q.ID)
 --   + CASE WHEN Q.Code like '%-%' THEN '-' + CAST(Q.InternalBreakDownNumber as varchar(4)) ELSE '' END
 -- ELSE
 --  Q.Code
 -- END
 Q.Code = 
  COALESCE(
			sv.ShortCode + CASE
								WHEN Q.Code like '%-%' THEN SUBSTRING(Q.Code, CHARINDEX('-', Q.Code), LEN(Q.Code)) 
								ELSE ''
							END
			, Q.Code)


  ,Q.Description=	
				COALESCE(
								CASE
									WHEN Q.Code like '%-%' THEN Q.Description
									ELSE sv.ShortDescription
								END
				, Q.Description)

  ,Q.AccountNumber			=COALESCE(sv.AccountNumber,Q.AccountNumber)
  ,Q.NodeID					=COALESCE(sv.ID,Q.NodeID)							--------------------TO CHECK!!!!!!	
  --,Q.SegmentID		THIS HAPPENS LATER
  ,Q.SCOAFILE				=COALESCE(sv.SCOAFILE,Q.SCOAFILE)
  ,Q.SCOALEVEL				=COALESCE(sv.SCOALevel,Q.SCOALEVEL)
  ,Q.VATStatus				=COALESCE(sv.VATStatus,Q.VATStatus)
  ,Q.Principle				=COALESCE(sv.Principle,Q.Principle)
  ,Q.BPostingLevel			=COALESCE(sv.bPostingLevel,Q.BPostingLevel)
  ,Q.SCOAAccount			=COALESCE(sv.SCOAAccount,Q.SCOAAccount)
  ,Q.BreakDownAllowed		=COALESCE(sv.BreakDownAllowed,Q.BreakDownAllowed)

FROM _as_DORDERA_SegmentModel Q
LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] sv ON CAST(sv.SCOAId AS VARCHAR(100)) = Q.NodeGuid
		WHERE Q.SegmentNumber < 6
		AND sv.SCOAID IS NOT NULL



";
        public Dictionary<string, object> Parameters => new();
    }
}
