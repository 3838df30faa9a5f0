/*
 * Rewrites _etblGLSegment rows with iSegmentNo below 6, using the matching rows of SCOA_V6_1 in
 * the separate SCOA database. Rows are matched by SCOAId cast to text against ucGLSGUID. The
 * update only runs when both Accounts and _etblGLSegment exist in the current database; otherwise
 * the batch does nothing.
 */
using Lordenix.Helpers.Update.Interfaces;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_1._04._03.Scripts
{
    [ExcludeFromCodeCoverage]
    public class ScriptUpdateEvolutionShortCodes : IUpdateScripts
    {
        /// <summary>
        /// Run order 2 places this after ScriptUpdateShortCodes in the same version.
        /// </summary>
        public int UpdateScriptRunOrder => 2;
        public string UpdateScriptName => "Update short codes of Evolution";

        /// <summary>
        /// When cCode contains a hyphen, the part from the first hyphen onward is kept and
        /// ShortCode is put in front of it; for example, 'ABC-01' with ShortCode 'X1' gives
        /// 'X1-01', and cDescription stays as it is. Without a hyphen, cCode becomes ShortCode and
        /// cDescription becomes ShortDescription. Every CASE reads the row as it was before the
        /// update, so the description test sees the old cCode. The WHERE clause keeps only matched
        /// rows, so each COALESCE fallback only covers a NULL column in the SCOA row. A SCOAFILE
        /// not listed keeps the current iSegmentNo.
        /// </summary>
        public string UpdateScriptQuery => @"

IF EXISTS (SELECT * FROM sys.tables WHERE name = 'Accounts')
BEGIN	
	IF EXISTS (SELECT * FROM sys.tables WHERE name = '_etblGLSegment')
		 BEGIN
		   UPDATE  Q  
			SET Q.cCode = 
				COALESCE(
					sv.ShortCode + CASE
										WHEN Q.cCode like '%-%' THEN SUBSTRING(Q.cCode, CHARINDEX('-', Q.cCode), LEN(Q.cCode)) 
										ELSE ''--Q.cCode 
									END
					, Q.cCode)
				,Q.cDescription = 
					 COALESCE(
									CASE
										WHEN Q.cCode like '%-%' THEN Q.cDescription
										ELSE sv.ShortDescription 
									END
					, Q.cDescription)
				,q.iSegmentNo = 
					COALESCE(
							CASE 
								WHEN sv.SCOAFILE ='GAINS AND LOSS'	THEN 1  -- Item
								WHEN sv.SCOAFILE ='NET ASSET'		  THEN 1  -- Item
								WHEN sv.SCOAFILE ='ITEM REVENUE'	  THEN 1  -- Item
								WHEN sv.SCOAFILE ='REGIONAL'		  THEN 4  -- Regional
								WHEN sv.SCOAFILE ='FUND'			  THEN 2  -- Fund
								WHEN sv.SCOAFILE ='ITEM EXPENSE'	  THEN 1  -- Item 
								WHEN sv.SCOAFILE ='COST'			  THEN 5  -- Cost
								WHEN sv.SCOAFILE ='ITEM AL'			  THEN 1  -- Item
								WHEN sv.SCOAFILE ='FUNCTION'		  THEN 3  -- Function
								WHEN sv.SCOAFILE ='PROJECT'			  THEN 0  -- Project
								ELSE q.iSegmentNo
							END
						,Q.iSegmentNo)
				,Q.ucGLSSCOAFile =COALESCE(sv.SCOAFILE,Q.ucGLSSCOAFile)
				,Q.ucGLSSCOAAccount =COALESCE(sv.SCOAAccount,Q.ucGLSSCOAAccount)
				,Q.ucGLSSCOALevel =COALESCE(sv.SCOALevel,Q.ucGLSSCOALevel)
				,Q.ucGLSShortDescription =COALESCE(sv.ShortDescription,Q.ucGLSShortDescription) -- mag dit? - staat hier geen eigen omschrijving in?
				,Q.ucGLSVATStatus =COALESCE(sv.VATStatus,Q.ucGLSVATStatus)
				,Q.ucGLSBreakDownAllowed =COALESCE(sv.BreakDownAllowed,Q.ucGLSBreakDownAllowed)
				,Q.ucGLSPrinciple =COALESCE(sv.Principle,Q.ucGLSPrinciple)
				,Q.ucGLSbPostingLevel =COALESCE(sv.bPostingLevel,Q.ucGLSbPostingLevel)
				,Q.ucGLSAccountNumber =COALESCE(sv.AccountNumber,Q.ucGLSAccountNumber)

			FROM _etblGLSegment Q
				LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] sv ON CAST(sv.SCOAId AS VARCHAR(100)) = Q.[ucGLSGUID]
				WHERE Q.iSegmentNo < 6
				AND sv.SCOAID IS NOT NULL
		 END
	END

";
        public Dictionary<string, object> Parameters => new();
    }
}
