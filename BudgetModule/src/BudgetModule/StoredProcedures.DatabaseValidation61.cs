/*
 * Builds the T-SQL text of a SQL Server procedure that runs a fixed sequence of consistency checks
 * over the segment, account, budget line, budget year, budget header, SDBIP, IDP, SDBIP goal and
 * general-ledger (Postgl) tables. Each check stores a count of offending rows in its own variable,
 * prints a Complete, Warning or Failed line, and inserts one row (Category, Status, Errors,
 * Message) into the temp table #ValidationResults. The final SELECT returns only rows whose Status
 * is 'Failed', so Warning rows are visible only in the PRINT output. Several checks read the
 * SCOA_V6_1 table of a separate SCOA database by three-part name, so that database must be
 * reachable when the procedure runs.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule
{
    using System.Linq;

    /// <summary>
    /// Class containing all stored procedure calls made on the database, from code.
    /// </summary>
    public partial class StoredProcedures
    {
        #region PROPERTIES
		/// <summary>
		/// Versie 6.1 database validation
		/// </summary>
		private string CreateDatabaseValidation61StoredProcedure
		{
			// Read-only property that returns the whole T-SQL script as text. Running that text
			// once against the company database creates the procedure
			// _as_DORDERA_ValidateDatabase6_1. Because the script uses CREATE PROCEDURE and not
			// ALTER, it fails if a procedure with that name already exists. Any caller that
			// reinstalls it must drop the existing procedure first. The property has no side
			// effects of its own; nothing runs until the caller sends the returned text to SQL
			// Server.
			get
			{
				// The verbatim @ string keeps the script's line breaks and tabs as they are. The
				// doubled single quotes inside it are T-SQL escapes, and any double quote added to
				// the script would have to be written twice. The duplicate checks add up the sizes
				// of the groups that have more than one row. For example, three segments sharing
				// one NodeGuid and two sharing another give 5, not 2. When no group qualifies, SUM
				// yields NULL and COALESCE turns it into 0, which selects the Success branch. In
				// the year-limit checks, an SDBIP whose PeriodYearFromID is 3 and PeriodYearToID
				// is 5 allows 5 - 3 + 1 = 3 rows per group.
				return @"
-- =============================================
-- Author:		Sample Developer
-- Author:		Lordenix B.V.
-- Description:	This Stored proc check if there are any datbase issues.
-- Call: exec _as_DORDERA_ValidateDatabase
-- =============================================

CREATE PROCEDURE [dbo]._as_DORDERA_ValidateDatabase6_1
AS
SET NOCOUNT ON
BEGIN



--------------------------------------------------------------------------------
--------------------Validate the data inside the DORDERA App ----------------------
--------------------Table version-----------------------------------------------
--------------------------------------------------------------------------------
---------Author: Sample Developer-----------------------------------------------
---------Company: Lordenix B.V. // Calrezo Group----------------------------------
---------Date: 03/04/2017-------------------------------------------------------
IF OBJECT_ID('tempdb..#ValidationResults') IS NOT NULL BEGIN
    DROP TABLE #ValidationResults
END


Create Table #ValidationResults
	(
		 Category varchar(100)
		,Status varchar(50)
		,Errors int
		,Message varchar(2000)
	)


--------------------------------------------------------------------------------
---------------------------Start of validation----------------------------------
--------------------------------------------------------------------------------

	-----------------------------------------------------------------------------
	---------------------------Start of DORDERA Segments----------------------------
	-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF DORDERA Segments CHECK-------'
		PRINT '------------------------------------------'
		--1) Has duplicates?
		--2) Can be found in SCOA 6.1?
		--3) Has a link in Sage Segment?
		-----------------------------------------------------------------------------


		--1) Has duplicates?
		-----------------------------------------------------------------------------
		DECLARE @SegmentDup int
		SELECT @SegmentDup = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_SegmentModel
											WHERE InternalBreakDownNumber =0
											AND SegmentNUmber <6
											GROUP BY NodeGuid
											HAVING Count(*) >1) as Dups),0)		
		
		--Select * from _as_DORDERA_SegmentModel S
		--	Where (Select Count(*) as DupY from _as_DORDERA_SegmentModel
		--								WHERE NodeGuid = S.NodeGuid
		--								GROUP BY NodeGuid) >1
		--	AND  InternalBreakDownNumber =0

			
		--	Select * from _as_DORDERA_AccountExtension where SegmentModel1Id in (30307,30308)

			--Select * from _as_DORDERA_BudgetLine  where AccountExtensionId in (30377,30378)
			----Delete from _as_DORDERA_BudgetLine where AccountExtensionId =  30378
			--Delete from _as_DORDERA_AccountExtension where ID = 30378
			--Delete from _as_DORDERA_SegmentModel where ID = 30307
		--	--Update _as_DORDERA_AccountExtension set  SegmentModel3Id = 30103 where SegmentModel3Id in (30104)

			--Delete from _as_DORDERA_SegmentModel where ID = 30104

		IF @SegmentDup = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate DORDERASegments, based on NodeGuid'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: There are no duplicate DORDERASegments, based on NodeGuid')


		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SegmentDup) + ' duplicate segments, based on NodeGuid'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@SegmentDup,'Failed: There are ' + CONVERT(varchar(10), @SegmentDup) + ' duplicate segments, based on NodeGuid')
		END	

		--2) Has duplicates based on Code?
		-----------------------------------------------------------------------------
		DECLARE @SegmentDupCode int
		SELECT @SegmentDupCode = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_SegmentModel
											GROUP BY Code
											HAVING Count(*) >1) as Dups),0)		
		

		IF @SegmentDupCode = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate DORDERASegments, based on ShortCode'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: There are no duplicate DORDERASegments, based on ShortCode')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SegmentDupCode) + ' duplicate segments, based on ShortCode'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@SegmentDupCode,'Failed: There are ' + CONVERT(varchar(10), @SegmentDupCode) + ' duplicate segments, based on ShortCode')

		END	


		--3) Can be found in SCOA 6.1?
		-----------------------------------------------------------------------------
		DECLARE @SegmentSCOA int
		SELECT @SegmentSCOA = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE Scoa.SCOAId is NULL
											AND SegmentNumber < 6),0)		
		

		IF @SegmentSCOA = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Segments can be found in the SCOA table'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: All DORDERA Segments can be found in the SCOA table')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOA) + ' segments that cannot be found (level 6 excluded)'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@SegmentSCOA,'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOA) + ' segments that cannot be found (level 6 excluded)')
		END	

		

--		SELECT * FROM _as_DORDERA_SegmentModel	S
--										LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
--										WHERE Scoa.SCOAId is NULL
--										AND SegmentNumber < 6

--		Select * from _as_DORDERA_AccountExtension where SegmentModel1Id = 29
--		Select * from _as_DORDERA_BudgetLine where AccountExtensionId = 30464

--		SELECT * FROM [SCOA].[dbo].[SCOA_V5_5] WHERE CAST(SCOAID as varchar(100))  = '891A3B4A-13A2-41EB-8DE6-3D4DBD2ADDD6'
--		Select * from [SCOA].[dbo].[SCOA_V6_0] where AccountNumber = 'IR003006001008005001000000000000000000'

		
--SELECT * 
--FROM _as_DORDERA_SegmentModel Q
--LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] sv ON sv.SCOAId = '0051A881-9898-4297-8194-526C20907DA1'
--        WHERE Q.SegmentNumber < 6 AND Q.ID = 29
--        AND sv.SCOAID IS NOT NULL--don't update breakdown segments.
--		AND Q.InternalBreakDownNumber = 0

--		Select * from [SCOA].[dbo].[SCOA_V6_1] where SCOAId= '891A3B4A-13A2-41EB-8DE6-3D4DBD2ADDD6'



--		UPDATE  Q  
--SET 
----Q.Code = 
-- --CASE
-- -- WHEN (SELECT sv.ShortCode FROM [SCOA].[dbo].[SCOA_V6_1] sv LEFT JOIN  _as_DORDERA_SegmentModel sm on sv.AccountNumber = sm.AccountNumber WHERE sm.ID = Q.ID) is not null
-- --  THEN --now new value
-- --   (SELECT sv.ShortCode FROM [SCOA].[dbo].[SCOA_V6_1] sv LEFT JOIN  _as_DORDERA_SegmentModel sm on sv.AccountNumber = sm.AccountNumber WHERE sm.ID = Q.ID)
-- --   + CASE WHEN Q.Code like '%-%' THEN '-' + CAST(Q.InternalBreakDownNumber as varchar(4)) ELSE '' END
-- -- ELSE
-- --  Q.Code
-- -- END
-- Q.Code = COALESCE(sv.ShortCode + CASE WHEN Q.Code like '%-%' THEN SUBSTRING(Q.Code, CHARINDEX('-', Q.Code), LEN(Q.Code))  ELSE '' END
--			, Q.Code)
--  ,Q.Description=	
--				COALESCE(
--								CASE
--									WHEN Q.Code like '%-%' THEN Q.Description
--									ELSE sv.ShortDescription
--								END
--				, Q.Description)

--  ,Q.AccountNumber			=COALESCE(sv.AccountNumber,Q.AccountNumber)
--  ,Q.NodeID					=COALESCE(sv.ID,Q.NodeID)						--------------------TO CHECK!!!!!!	
--  --,Q.SegmentID		THIS HAPPENS LATER
--  ,Q.SCOAFILE				=COALESCE(sv.SCOAFILE,Q.SCOAFILE)
--  ,Q.SCOALEVEL				=COALESCE(sv.SCOALevel,Q.SCOALEVEL)
--  ,Q.VATStatus				=COALESCE(sv.VATStatus,Q.VATStatus)
--  ,Q.Principle				=COALESCE(sv.Principle,Q.Principle)
--  ,Q.BPostingLevel			=COALESCE(sv.bPostingLevel,Q.BPostingLevel)
--  ,Q.SCOAAccount			=COALESCE(sv.SCOAAccount,Q.SCOAAccount)
--  ,Q.BreakDownAllowed		=COALESCE(sv.BreakDownAllowed,Q.BreakDownAllowed)

--Select SV.ID 

--FROM _as_DORDERA_SegmentModel Q
--LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] sv ON sv.SCOAId =  '0051A881-9898-4297-8194-526C20907DA1'
--        WHERE Q.SegmentNumber < 6 AND Q.ID = 29
--        AND sv.SCOAID IS NOT NULL--don't update breakdown segments.
--		AND Q.InternalBreakDownNumber = 0

--Select * from _as_DORDERA_SegmentModel



		--4) Has a link in Sage Segment?
		-----------------------------------------------------------------------------
		DECLARE @SegmentInSage int
		SELECT @SegmentInSage = COALESCE((Select Count(*) from _as_DORDERA_SegmentModel SM
											LEFT JOIN _etblGLSegment S on s.idSegment = SM.SegmentId
											WHERE SM.SegmentID <> 0
											AND S.idSegment is NULL),0)		
		
											

		IF @SegmentInSage = 0 
			BEGIN
				PRINT 'Complete: All DORDERA segments are linked to an existing Sage segment'

				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: All DORDERA segments are linked to an existing Sage segment')
			
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SegmentInSage) + ' DordeRa segments that are not linked to an Sage segment'
			
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@SegmentInSage,'Failed: There are ' + CONVERT(varchar(10), @SegmentInSage) + ' DordeRa segments that are not linked to an Sage segment')
		END		




		--5) not broken down correctly
		-----------------------------------------------------------------------------
		DECLARE @SegmentSCOABrokenDown int
		SELECT @SegmentSCOABrokenDown = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE Scoa.BreakDownAllowed = 'Required'
											AND CHARINDEX ('-',S.Code,1)  =0),0)


		--SELECT * FROM _as_DORDERA_SegmentModel	S
		--									LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
		--									WHERE Scoa.BreakDownAllowed = 'Required'
		--									AND CHARINDEX ('-',S.Code,1) =0
		

		IF @SegmentSCOABrokenDown = 0 
			BEGIN
				PRINT 'Complete: All required DORDERA Segments shortcodes are broken down'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: All required DORDERA Segments shortcodes are broken down')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOABrokenDown) + ' segments that should have been broken down'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@SegmentSCOABrokenDown,'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOABrokenDown) + ' segments that should have been broken down')
		END	

		--6) Link between Short code and GUID	
		-----------------------------------------------------------------------------

		DECLARE @SegmentSCOAShortcode int
		SELECT @SegmentSCOAShortcode = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE 
												(SELECT CASE WHEN S.InternalBreakDownNumber = 0 THEN
														S.Code
													ELSE 
														LEFT(S.Code,CASE WHEN CHARINDEX ('-',S.Code,1)-1 = -1 THEN 1 ELSE CHARINDEX ('-',S.Code,1)-1 END  )
													END) <>Scoa.shortcode ),0)	
		
		--SELECT * FROM _as_DORDERA_SegmentModel	S
		--									LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
		--									WHERE 
		--										(SELECT CASE WHEN S.InternalBreakDownNumber = 0 THEN
		--												S.Code
		--											ELSE 
		--												LEFT(S.Code,CASE WHEN CHARINDEX ('-',S.Code,1)-1 = -1 THEN 1 ELSE CHARINDEX ('-',S.Code,1)-1 END  )
		--											END) <>Scoa.shortcode




		IF @SegmentSCOAShortcode = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Segments shortcodes are the same as the SCOA table'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: All DORDERA Segments shortcodes are the same as the SCOA table')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOAShortcode) + ' segments codes that are not inline with the SCOA table'
				
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@SegmentSCOAShortcode, 'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOAShortcode) + ' segments codes that are not inline with the SCOA table')
		END	

		--7) Internalbreakdown is wrong	
		-----------------------------------------------------------------------------

		DECLARE @Segmentinternalbreakdown int
		SELECT @Segmentinternalbreakdown = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE 
											   (Scoa.BreakDownAllowed = 'Required' and S.InternalBreakDownNumber = 0)
											OR (Scoa.BreakDownAllowed = 'No' AND (CHARINDEX ('-',S.Code,1) <>0  OR S.InternalBreakDownNumber <> 0))
											OR (S.InternalBreakDownNumber <> RIGHT(S.Code, Len(S.Code) - CASE WHEN CHARINDEX ('-',S.Code,1) = 0 THEN Len(S.Code) ELSE CHARINDEX ('-',S.Code,1) END))  ),0)	
		

		--SELECT * FROM _as_DORDERA_SegmentModel	S
		--									LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] Scoa	on S.NodeGuid = Scoa.SCOAId
		--									WHERE 
		--										(SELECT CASE WHEN S.InternalBreakDownNumber = 0 THEN
		--												S.Code
		--											ELSE 
		--												LEFT(S.Code,CASE WHEN CHARINDEX ('-',S.Code,1)-1 = -1 THEN 1 ELSE CHARINDEX ('-',S.Code,1)-1 END  )
		--											END) <>Scoa.shortcode




		IF @Segmentinternalbreakdown = 0 
			BEGIN
				PRINT 'Complete: All internalbreak downs are correct.'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Success',0,'Complete: All internalbreak downs are correct.')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @Segmentinternalbreakdown) + ' segments that are broken down incorrectly  internally'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Segments','Failed',@Segmentinternalbreakdown,'Failed: There are ' + CONVERT(varchar(10), @Segmentinternalbreakdown) + ' segments that are broken down incorrectly  internally')
		END	

		PRINT '------------------------------------------'
		PRINT '-------END OF DORDERA Segments CHECK---------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
	-----------------------------------------------------------------------------
	---------------------------End of DORDERA Segments------------------------------
	-----------------------------------------------------------------------------




	-----------------------------------------------------------------------------
	---------------------------Start of Accounts---------------------------------
	-----------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Start of DORDERA Accounts----------------------------
		-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF DORDERA ACCOUNTS CHECK-------'
		PRINT '------------------------------------------'
		--1) Has SDBIP?
		--2) Has Account in Sage?
		--3) Has Segments?
		--4) Has name Description?
		--5) Has Duplicates?
		--6) Has a budget?
		--7) Accounts have been moved
		-----------------------------------------------------------------------------


		--1) Has SDBIP?
		-----------------------------------------------------------------------------
		DECLARE @AccountSDBIP INT

		SELECT @AccountSDBIP  = (SELECT Count(*) 
									FROM _as_DORDERA_AccountExtension A
									LEFT JOIN  _as_DORDERA_Sdbip S on S.ID =  A.SDBIPID
									--L--EFT JOIN  _as_DORDERA_OpeningBalance ob on ob.ID =  A.OpeningBalanceId
										WHERE S.ID IS NULL)	 --AND ob.id is null)
		IF @AccountSDBIP = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are linked to an existing SDBIP - Opening Balance'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are linked to an existing SDBIP - Opening Balance')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountSDBIP) + ' DORDERA accounts with a reference to a non existing SDBIP - Opening Balance'
				
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountSDBIP,'Failed: There are ' + CONVERT(varchar(10), @AccountSDBIP) + ' DORDERA accounts with a reference to a non existing SDBIP - Opening Balance')
		END


		--2) Has Account in Sage?
		-----------------------------------------------------------------------------
		DECLARE @AccountAccount INT

		SELECT @AccountAccount  = (SELECT Count(*) 
									FROM _as_DORDERA_AccountExtension A
									LEFT JOIN  Accounts SA on SA.Accountlink =  A.AccountID
										WHERE SA.AccountLink IS NULL
										AND A.AccountId <>0 )
		IF @AccountAccount = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are linked to an existing Sage Account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are linked to an existing Sage Account')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountAccount) + ' DORDERA accounts with a reference to a non existing Sage Account'
				
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountAccount,'Failed: There are ' + CONVERT(varchar(10), @AccountAccount) + ' DORDERA accounts with a reference to a non existing Sage Account')
		END


		--3) Has Segments?
		-----------------------------------------------------------------------------
		DECLARE @AccountSegments INT

		SELECT @AccountSegments  = (SELECT Count(*) 
									FROM _as_DORDERA_AccountExtension A
									LEFT JOIN  _as_DORDERA_SegmentModel S0 on S0.ID =  A.SegmentModel0Id
									LEFT JOIN  _as_DORDERA_SegmentModel S1 on S1.ID =  A.SegmentModel1Id
									LEFT JOIN  _as_DORDERA_SegmentModel S2 on S2.ID =  A.SegmentModel2Id
									LEFT JOIN  _as_DORDERA_SegmentModel S3 on S3.ID =  A.SegmentModel3Id
									LEFT JOIN  _as_DORDERA_SegmentModel S4 on S4.ID =  A.SegmentModel4Id
									LEFT JOIN  _as_DORDERA_SegmentModel S5 on S5.ID =  A.SegmentModel5Id
									--LEFT JOIN  _as_DORDERA_SegmentModel S6 on S6.ID =  A.SegmentModel6Id
										WHERE  S0.ID IS NULL
											OR S1.ID IS NULL
											OR S2.ID IS NULL
											OR S3.ID IS NULL
											OR S4.ID IS NULL
											OR S5.ID IS NULL
											--OR S6.ID IS NULL
											)
	
		IF @AccountSegments = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are linked to an existing DORDERA Segments'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are linked to an existing DORDERA Segments')
				
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountSegments) + ' DORDERA accounts with a reference to a non existing DORDERA Segments'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountSegments, 'Failed: There are ' + CONVERT(varchar(10), @AccountSegments) + ' DORDERA accounts with a reference to a non existing DORDERA Segments')
		END


		--4) Has name Description
		-----------------------------------------------------------------------------
		DECLARE @AccountND INT

		SELECT @AccountND  = (SELECT Count(*)
									FROM _as_DORDERA_AccountExtension A
										WHERE A.Name IS NULL OR A.Name = '' OR A.Description IS NULL or A.Description = '')
		IF @AccountND = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts have a Name and Description'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts have a Name and Description')		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountND) + ' DORDERA accounts with a missing name or description'

				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountND,'Failed: There are ' + CONVERT(varchar(10), @AccountND) + ' DORDERA accounts with a missing name or description')
		END


		--5) Has duplicates
		-----------------------------------------------------------------------------
		DECLARE @AccountDup INT

		SELECT @AccountDup  = COALESCE(
									(SELECT SUM(Dupls) from (
										SELECT Count(*) as Dupls
										FROM _as_DORDERA_AccountExtension A
										GROUP by SegmentModel0Id,
												 SegmentModel1Id,
												 SegmentModel2Id,
												 SegmentModel3Id,
												 SegmentModel4Id,
												 SegmentModel5Id,
												 SegmentModel6Id
										Having COUNT(*) >1) as Duplicates
									),0)


--			SELECT 
--				ID
--				,A1.CreationDate
--				,A1.LastUpdateDate
--				,A1.SdbipId
--				,NrOfBudgets = (Select count(*) from  _as_DORDERA_BudgetLine B where B.AccountExtensionID = A1.ID)
--				,A1.SegmentModel0Id
--				,A1.SegmentModel1Id
--				,A1.SegmentModel2Id
--				,A1.SegmentModel3Id
--				,A1.SegmentModel4Id
--				,A1.SegmentModel5Id
--				,A1.SegmentModel6Id 
--				,Dups.CountDups		
--					 FROM _as_DORDERA_AccountExtension A1
--					 LEFT JOIN (SELECT 
--							 A2.SegmentModel0Id
--							,A2.SegmentModel1Id
--							,A2.SegmentModel2Id
--							,A2.SegmentModel3Id
--							,A2.SegmentModel4Id
--							,A2.SegmentModel5Id
--							,A2.SegmentModel6Id
--							,Count(*) as CountDups
--									FROM _as_DORDERA_AccountExtension A2
--									GROUP by SegmentModel0Id,
--											 SegmentModel1Id,
--											 SegmentModel2Id,
--											 SegmentModel3Id,
--											 SegmentModel4Id,
--											 SegmentModel5Id,
--											 SegmentModel6Id) as Dups on 
--										Dups.SegmentModel0Id = A1.SegmentModel0Id AND
--										Dups.SegmentModel1Id = A1.SegmentModel1Id AND
--										Dups.SegmentModel2Id = A1.SegmentModel2Id AND
--										Dups.SegmentModel3Id = A1.SegmentModel3Id AND
--										Dups.SegmentModel4Id = A1.SegmentModel4Id AND
--										Dups.SegmentModel5Id = A1.SegmentModel5Id AND
--										Dups.SegmentModel6Id = A1.SegmentModel6Id 
--					 Where CountDups >1
			

--Delete from _as_DORDERA_AccountExtension where ID in (
--45571
--,45574
--,45577
--,45580
--,45583
--,45586
--,45589
--,45593
--,45603
--,45606)



			--Select * from _as_DORDERA_Budgetline where AccountExtensionId in (61390,61391)


			--Delete from _as_DORDERA_Budgetline where AccountExtensionId in (61391)
			--Delete from _as_DORDERA_AccountExtension where ID in  (61391)
			


--				Delete from  _as_DORDERA_BudgetLine
--				where ID in  (Select BudL.ID from
--				_as_DORDERA_BudgetLine BudL
--										LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
--										LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
--										where BudH.SDBIPID in(

--				20024
--				,20026
--				,20031
--				,20025
--				,20032
--				,20027
--				,20029
--				,20033)

--				AND 
--				BUDl.AccountExtensionID in (30506
--,30801
--,31041
--,31281
----,31521
--,31761
--,32001
--,32241)
--)


--Delete from  _as_DORDERA_AccountExtension where ID in (30506
--,30801
--,31041
--,31281
--,31761
--,32001
--,32241)

					--Select * from _as_DORDERA_Sdbip where ID  in  (10061,10067)

					--Select * from _as_DORDERA_BudgetLine BudL
					--	LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
					--	LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
					--	where SDBIPID = 10067




		IF @AccountDup = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are unique (no duplicates)'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are unique (no duplicates)')		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountDup) + ' duplicate DORDERA accounts (Same segments)'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountDup,'Failed: There are ' + CONVERT(varchar(10), @AccountDup) + ' duplicate DORDERA accounts (Same segments)')
		END


		--6) Has a budget?
		-----------------------------------------------------------------------------
		DECLARE @AccountHB INT

		SELECT @AccountHB  = COALESCE((Select COUNT(*)
									 from _as_DORDERA_AccountExtension
										WHERE ID NOT IN (SELECT DISTINCT(AccountExtensionID) from _as_DORDERA_BudgetLine)),0)		
		
		


		IF @AccountHB = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are Linked to a Budget'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Segments can be found in the SCOA table')	
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountHB) + ' accounts with no Budget (Maybe budgets are not yet created?)'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Warning',@AccountHB,'Warning: There are ' + CONVERT(varchar(10), @AccountHB) + ' accounts with no Budget (Maybe budgets are not yet created?)')
		END

		--7) Moved accounts on SDBIP?
		-----------------------------------------------------------------------------
		DECLARE @AccountMov INT

		SELECT @AccountMov  = COALESCE((Select COUNT(*)
				 from _AS_DORDERA_BudgetLine BUdl
					LEFT JOIN _AS_DORDERA_BudgetYear Budy on Budy.ID = Budl.BudgetYearID
					LEFT JOIN _AS_DORDERA_BudgetHeader BudH on BudH.ID = Budy.BudgetHeaderID
					LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = BudL.AccountExtensionID
					WHERE AE.SDBIPID <> BudH.SDBIPID),0)				
					


		IF @AccountMov = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are Linked to the correct SDBIP and Budgets'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Segments can be found in the SCOA table')
		
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountMov) + ' accounts that are no longer linked to their budget. They are now moved to a different SDBIP?)'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountMov,'Warning: There are ' + CONVERT(varchar(10), @AccountMov) + ' accounts that are no longer linked to their budget. They are now moved to a different SDBIP?)')
		END




	--	Select BUdl.AccountExtensionID,BudH.SDBIPID
 --from _AS_DORDERA_BudgetLine BUdl
	--LEFT JOIN _AS_DORDERA_BudgetYear Budy on Budy.ID = Budl.BudgetYearID
	--LEFT JOIN _AS_DORDERA_BudgetHeader BudH on BudH.ID = Budy.BudgetHeaderID
	--LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = BudL.AccountExtensionID
	--WHERE AE.SDBIPID <> BudH.SDBIPID

	
		--7) Account links to Sage are NOT unique
		-----------------------------------------------------------------------------
		DECLARE @AccountsLinkNotUnique INT

		SELECT @AccountsLinkNotUnique  = COALESCE((	Select SUM(Dups) from (Select AccountId, Count(*) as Dups from _as_DORDERA_AccountExtension 
			where AccountId <> 0
			group by AccountId
			having Count (*) >1) dups ),0)									
			
		


		IF @AccountsLinkNotUnique = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are linked to 1 unique Sage account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are linked to 1 unique Sage account')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountsLinkNotUnique) + ' Accounts that have duplicated Sage accountlinks'
				
		INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountsLinkNotUnique,'Failed: There are ' + CONVERT(varchar(10), @AccountsLinkNotUnique) + ' Accounts that have duplicated Sage accountlinks')
		END

		--7) Account Segment Combo =  AccountName
		-----------------------------------------------------------------------------
		DECLARE @AccountVsSegment INT

		SELECT @AccountVsSegment  = (Select Count(*)  FROM (
																SELECT * from (
																	Select 
																	A.Name,
																	S0.Code+'/'+S1.Code+'/'+S2.Code+'/'+S3.Code+'/'+S4.Code+'/'+S5.Code+'/'+S6.Code as SegmentModelAccount
																	FROM _as_DORDERA_AccountExtension A
																										LEFT JOIN  _as_DORDERA_SegmentModel S0 on S0.ID =  A.SegmentModel0Id
																										LEFT JOIN  _as_DORDERA_SegmentModel S1 on S1.ID =  A.SegmentModel1Id
																										LEFT JOIN  _as_DORDERA_SegmentModel S2 on S2.ID =  A.SegmentModel2Id
																										LEFT JOIN  _as_DORDERA_SegmentModel S3 on S3.ID =  A.SegmentModel3Id
																										LEFT JOIN  _as_DORDERA_SegmentModel S4 on S4.ID =  A.SegmentModel4Id
																										LEFT JOIN  _as_DORDERA_SegmentModel S5 on S5.ID =  A.SegmentModel5Id
																										LEFT JOIN  _as_DORDERA_SegmentModel S6 on S6.ID =  A.SegmentModel6Id) SegmentVSAccounts
																										WHERE Name <> SegmentModelAccount )A )
		


		IF @AccountVsSegment = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are the same at the combination of the segments'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are the same at the combination of the segments')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountVsSegment) + ' in which the segment combination <> Name of the account'
				
		INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountVsSegment,'Failed: There are ' + CONVERT(varchar(10), @AccountVsSegment) + ' in which the segment combination <> Name of the account')
		END

		PRINT '------------------------------------------'
		PRINT '-------END OF DORDERA ACCOUNTS CHECK---------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
		-----------------------------------------------------------------------------
		---------------------------END of DORDERA Accounts------------------------------
		-----------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Start of SAGE Accounts----------------------------
		-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF Sage ACCOUNTS CHECK-------'
		PRINT '------------------------------------------'
		--1) Count on Accounts
		-----------------------------------------------------------------------------
		DECLARE @AccountC INT

		SELECT @AccountC  = COALESCE((Select COUNT(*)
									 from accounts),0)				
			
		


		IF @AccountC = 0 
			BEGIN
				PRINT 'Complete: There are no Sage Accounts'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: There are no Sage Accounts')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountC) + ' accounts inside Sage (This could mean there are balances)'
				
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Warning',@AccountC,'Warning: There are ' + CONVERT(varchar(10), @AccountC) + ' accounts inside Sage (This could mean there are balances)')
		END

		
		--Check if there are accounts
		DECLARE @AccountNotInLine INT

		SELECT @AccountNotInLine  = COALESCE((Select COUNT(*) from Accounts A
			left join _as_DORDERA_AccountExtension AE on A.AccountLink = Ae.AccountId
			where A.Master_Sub_Account <> AE.Name 
			),0)									
			
			--Select * from Accounts A
			--left join _as_DORDERA_AccountExtension AE on A.AccountLink = Ae.AccountId
			--where A.Master_Sub_Account <> AE.Name 
		
		


		IF @AccountNotInLine = 0 
			BEGIN
				PRINT 'Complete: All Sage accounts are correctly link to their DORDERA accounts (based on accountlink and mastersubaccount'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All Sage accounts are correctly link to their DORDERA accounts (based on accountlink and mastersubaccount')
		

		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountNotInLine) + ' accounts inside Sage which are now misaligned to their DORDERA account (maybe the DORDERA account was editted)'

		
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Warning',@AccountNotInLine,'Warning: There are ' + CONVERT(varchar(10), @AccountNotInLine) + ' accounts inside Sage which are now misaligned to their DORDERA account (maybe the DORDERA account was editted)')
		END

			--Check if there the DORDERA accounts are properly linked.
		DECLARE @AccountNotFound INT

		SELECT @AccountNotFound  = COALESCE((	Select Count(*) from _as_DORDERA_AccountExtension AE
				Left join Accounts  A on A.accountlink = Ae.AccountId 
				Where A.Master_Sub_Account <> AE.Name
				AND AE.accountID >0
			),0)									
			
			--Select * from _as_DORDERA_AccountExtension AE
			--	Left join Accounts  A on A.accountlink = Ae.AccountId 
			--	Where A.Master_Sub_Account <> AE.Name
			--	AND AE.accountID >0
		
		


		IF @AccountNotFound = 0 
			BEGIN
				PRINT 'Complete: All DORDERA accounts are linked correctly to their existing Sage account.'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All DORDERA accounts are linked correctly to their existing Sage account.')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountNotFound) + ' DORDERA accounts that are non linking to an existing account.'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Warning',@AccountNotFound,'Warning: There are ' + CONVERT(varchar(10), @AccountNotFound) + ' DORDERA accounts that are non linking to an existing account.')
		END



				--Check if there the DORDERA accounts are properly linked.
		DECLARE @AccountnotPushed INT

		SELECT @AccountnotPushed  = COALESCE((	Select Count(*) from _as_DORDERA_AccountExtension AE where status <>  4
			),0)									
			
		


		IF @AccountnotPushed = 0 
			BEGIN
				PRINT 'Complete: All DORDERA accounts are pushed into Sage.'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All DORDERA accounts are pushed into Sage')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountnotPushed) + ' DORDERA accounts which are not yet pushed into Sage!'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Failed',@AccountnotPushed,'Failed: There are ' + CONVERT(varchar(10), @AccountnotPushed) + ' DORDERA accounts which are not yet pushed into Sage!')
		END




		DECLARE @AccountDuplicated INT

		SELECT @AccountDuplicated  = 
			COALESCE(
			(Select  Sum(d) from ( 
			Select Count(*) as D from Accounts 
			Group  by master_sub_account
			having count(*) >1) a
			),0)									
			
		

			--Select * from _as_DORDERA_AccountExtension AE
			--	Left join Accounts  A on A.accountlink = Ae.AccountId 
			--	Where A.Master_Sub_Account <> AE.Name
			--	AND AE.accountID >0
		
		


		IF @AccountDuplicated = 0 
			BEGIN
				PRINT 'Complete: All sage accounts are unique (no duplicates)'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All sage accounts are unique (no duplicates)')
		
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountDuplicated) + ' duplicated accounts in sage based on Master_sub_account.'

				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Warning',@AccountDuplicated,'Warning: There are ' + CONVERT(varchar(10), @AccountDuplicated) + ' duplicated accounts in sage based on Master_sub_account.')
		END

		
		--Check if there are accounts
		DECLARE @AccountsAreInDORDERA INT

		SELECT @AccountsAreInDORDERA  = COALESCE((Select Count(*) from accounts A
Left join _as_DORDERA_AccountExtension AE on A.AccountLink  = Ae.AccountId
where Ae.ID is null 
			),0)									
			
			--Select * from Accounts A
			--left join _as_DORDERA_AccountExtension AE on A.AccountLink = Ae.AccountId
			--where A.Master_Sub_Account <> AE.Name 
		
		


		IF @AccountsAreInDORDERA = 0 
			BEGIN
				PRINT 'Complete: All Sage accounts are linked to a DORDERA account based on AccountLink'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All Sage accounts are linked to a DORDERA account based on AccountLink')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountsAreInDORDERA) + ' accounts that are not linked to the DORDERA account based on AccountID and accountlink'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Failed',@AccountsAreInDORDERA,'Failed: There are ' + CONVERT(varchar(10), @AccountsAreInDORDERA) + ' accounts that are not linked to the DORDERA account based on AccountID and accountlink')
		END

	
		
		--Check if there are accounts
		DECLARE @AccountsAreInMPBMMSA INT

		SELECT @AccountsAreInMPBMMSA  = COALESCE((Select Count(*) from accounts A
Left join _as_DORDERA_AccountExtension AE on A.Master_sub_account  = Ae.Name
where Ae.ID is null 
			),0)									
			
			--Select * from Accounts A
			--left join _as_DORDERA_AccountExtension AE on A.AccountLink = Ae.AccountId
			--where A.Master_Sub_Account <> AE.Name 
		
		


		IF @AccountsAreInMPBMMSA = 0 
			BEGIN
				PRINT 'Complete: All Sage accounts are linked to a DORDERA account based on Master sub account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All Sage accounts are linked to a DORDERA account based on Master sub account')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountsAreInMPBMMSA) + ' accounts that are not linked to the DORDERA account based on Name and Mastersubaccount'

		
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Failed',@AccountsAreInMPBMMSA,' accounts that are not linked to the DORDERA account based on Name and Mastersubaccount')
		END

		
		
		--Check if there are accounts
		DECLARE @AccountsAT INT

		SELECT @AccountsAT  = COALESCE((Select Count(*) from accounts A
						LEFT JOIN _etblglAccountTypes AT on AT.idGLAccountType = A.IaccountType 
						where AT.idGLAccountType is null ),0)	
	
		


		IF @AccountsAT = 0 
			BEGIN
				PRINT 'Complete: All sage accounts are linked to an AccountType'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All sage accounts are linked to an AccountType')

		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountsAT) + ' accounts that are not linked to an AccountType'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Failed',@AccountsAT,'Failed: There are ' + CONVERT(varchar(10), @AccountsAT) + ' accounts that are not linked to an AccountType')
		END


		--Check if there are accounts
		DECLARE @AccountsATLink INT

		SELECT @AccountsATLink  = COALESCE((Select Count(*) from accounts A
						LEFT JOIN _as_DORDERA_accountExtension AE on AE.accountID = A.accountlink 
						where A.IaccountType <> AE.accounttype
						AND AE.Accountid is not null ),0)	
	
		


		IF @AccountsATLink = 0 
			BEGIN
				PRINT 'Complete: All sage accounts are linked to the same DORDERA account extension accountType'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Success',0,'Complete: All sage accounts are linked to the same DORDERA account extension accountType')

		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountsATLink) + ' accounts that have different accounttypes than their DORDERA account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('Sage Accounts','Failed',@AccountsATLink,'Failed: There are ' + CONVERT(varchar(10), @AccountsATLink) + ' accounts that have different accounttypes than their DORDERA account')
		END

	
		PRINT '------------------------------------------'
		PRINT '-------END OF Sage ACCOUNTS CHECK---------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
		-----------------------------------------------------------------------------
		---------------------------END of SAGE Accounts------------------------------
		-----------------------------------------------------------------------------

	-----------------------------------------------------------------------------
	---------------------------END of Accounts-----------------------------------
	-----------------------------------------------------------------------------

				

	----------------------------------------------------------------------------
	---------------------------Start of Postgl---------------------------------
	-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF Sage POSTGL CHECK---------'
		PRINT '------------------------------------------'

		--Check if there are accounts
		DECLARE @postglBalance INT

		SELECT @postglBalance  = COALESCE((Select Count(*) from (						
		
									SELECT cAuditnumber  from Postgl P
									GROUP by cAuditnumber
									HAVING Round(SUm(Debit-Credit),2) <> 0)A ) ,0)			
		


		IF @postglBalance = 0 
			BEGIN
				PRINT 'Complete: All sage Postgl transactions are in balance'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('PostGL','Success',0,'Complete: All sage Postgl transactions are in balance')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @postglBalance) + ' transactions in Sage which are not balancing'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('PostGL','Failed',@postglBalance,'Failed: There are ' + CONVERT(varchar(10), @postglBalance) + ' transactions in Sage which are not balancing')
		END

		--Check if there are accounts
		DECLARE @postglAccount INT

		SELECT @postglAccount  = COALESCE((
										Select Count(*) from postgl P
										LEFT JOIN  Accounts A on A.Accountlink = P.Accountlink
										where A.Accountlink is null)  ,0)			
		


		IF @postglAccount = 0 
			BEGIN
				PRINT 'Complete: All postgl transactions are linked to existing sage accounts.'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('PostGL','Success',0,'Complete: All postgl transactions are linked to existing sage accounts.')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @postglAccount) + ' accounts that are not linked to an exisiting Sage account'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('PostGL','Failed',@postglAccount,'Failed: There are ' + CONVERT(varchar(10), @postglAccount) + ' accounts that are not linked to an exisiting Sage account')
		END

		PRINT '------------------------------------------'
		PRINT '-------END OF Sage POSTGL CHECK---------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
		-----------------------------------------------------------------------------
		---------------------------END of Postgl-----------------------------------
		-----------------------------------------------------------------------------

		----------------------------------------------------------------------------
		---------------------------Start of Budgets---------------------------------
		-----------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Start of BudgetLines------------------------------
		-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF BUDGETLINE CHECK---------'
		PRINT '------------------------------------------'
		
		--1) Has SDBIP?
		--2) Has BudgetYear?
		--3) Has BudgetHeader?
		--3) Has Account
		--4) Has Duplicates?
		-----------------------------------------------------------------------------

		--1) Has SDBIP?
		-----------------------------------------------------------------------------
		DECLARE @BudgetLineSDBIP INT

		SELECT @BudgetLineSDBIP  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetLine BudL
										LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
										LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID	
										LEFT JOIN _as_DORDERA_Sdbip S on BudH.SdbipId = S.ID
										WHERE S.ID IS NULL),0)		

		IF @BudgetLineSDBIP = 0 
			BEGIN
				PRINT 'Complete: All budgetlines are linked to an SDBIP'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: All budgetlines are linked to an SDBIP')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineSDBIP) + ' budgetlines that are not linked to a SDBIP'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineSDBIP,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineSDBIP) + ' budgetlines that are not linked to a SDBIP')
		END

		--2) Has BudgetYear?
		-----------------------------------------------------------------------------
		DECLARE @BudgetLineYear INT

		SELECT @BudgetLineYear  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetLine BudL
										LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
										WHERE BudY.ID IS NULL),0)		

		IF @BudgetLineYear = 0 
			BEGIN
				PRINT 'Complete: All budgetlines are linked to an budgetYear'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: All budgetlines are linked to an budgetYear')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineYear) + ' budgetlines that are not linked to a budgetYear'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineYear,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineYear) + ' budgetlines that are not linked to a budgetYear')
		END

		--3) Has BudgetHeader?
		-----------------------------------------------------------------------------
		DECLARE @BudgetLineHeader INT

		SELECT @BudgetLineHeader  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetLine BudL
										LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
										LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID	
										WHERE BudH.ID IS NULL),0)			

		IF @BudgetLineHeader = 0 
			BEGIN
				PRINT 'Complete: All budgetlines are linked to an budgetHeader'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: All budgetlines are linked to an budgetHeader')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineHeader) + ' budgetlines that are not linked to a BudgetHeader'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineHeader,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineHeader) + ' budgetlines that are not linked to a BudgetHeader')
		END

		--3) Has BudgetHeader?
		-----------------------------------------------------------------------------
		DECLARE @BudgetLineAccount INT

		SELECT @BudgetLineAccount  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetLine BudL
										LEFT JOIN _as_DORDERA_AccountExtension  A on A.ID  = BudL.AccountExtensionID
										WHERE A.ID IS NULL),0)			
		


		IF @BudgetLineAccount = 0 
			BEGIN
				PRINT 'Complete: All budgetlines are linked to an account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: All budgetlines are linked to an account')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineAccount) + ' budgetlines that are not linked to a Account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineAccount,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineAccount) + ' budgetlines that are not linked to a Account')
		END

		--4) Has Duplicates?
		-----------------------------------------------------------------------------
		DECLARE @BudgetLineYearAndAccount INT

		SELECT @BudgetLineYearAndAccount  = COALESCE((Select SUM(SumD) from (
																	Select Count(*) SumD from _as_DORDERA_BudgetLine BudL
																				LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
																				LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
																					group by Budl.BudgetYearId, Budl.AccountExtensionId
																					Having  Count(*) >1) as Dups),0)			

		IF @BudgetLineYearAndAccount = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgets based on linked BudgetYear and linked DORDERA Account And Budget Type ID '
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: There are no duplicate budgets based on linked BudgetYear and linked DORDERA Account And Budget Type ID ')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineYearAndAccount) + ' Duplicate budgets based on linked BudgetYear and linked DORDERA Account'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineYearAndAccount,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineYearAndAccount) + ' Duplicate budgets based on linked BudgetYear and linked DORDERA Account')
		END
		----------------------------------------
		----------------------------------------
		DECLARE @BudgetLineGoalAndAccount INT

		SELECT @BudgetLineGoalAndAccount  = COALESCE((Select SUM(SumD) from (
																		SELECT Count(*) as SumD from _as_DORDERA_BudgetLine BudL
																		LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
																		LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
																		LEFt JOIn _as_DORDERA_SdbipGoals SG on SG.ID = BudY.SDBIPGoalsID																				
																					group by BudY.SDBIPGoalsID, Budl.AccountExtensionId,BudY.BudgetTypeid
																					Having  Count(*) >1)as Dups),0)			

		IF @BudgetLineGoalAndAccount = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgets based on linked SDBIPGoal and linked DORDERA Account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: There are no duplicate budgets based on linked SDBIPGoal and linked DORDERA Account')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineGoalAndAccount) + ' Duplicate budgets based on linked SDBIPGoal and linked DORDERA Account'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineGoalAndAccount,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineGoalAndAccount) + ' Duplicate budgets based on linked SDBIPGoal and linked DORDERA Account')
		END
		----------------------------------------
		----------------------------------------


		DECLARE @BudgetLineSDBIPYearAndAccount INT

		SELECT @BudgetLineSDBIPYearAndAccount  = COALESCE((Select SUM(SumD) from (
																		Select Count(*) as SumD from _as_DORDERA_BudgetLine BudL
																		LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
																		LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
																		LEFT JOIn _as_DORDERA_SdbipGoals SG on SG.ID = BudY.SDBIPGoalsID	
																																	
																					group by SG.YearID, Budl.AccountExtensionId,BudY.BudgetTypeid
																					Having  Count(*) >1)as Dups),0)					

		IF @BudgetLineSDBIPYearAndAccount = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgets based on linked SDBIP YEARID''s and linked DORDERA Account'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: There are no duplicate budgets based on linked SDBIP YEARID''s and linked DORDERA Account')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineSDBIPYearAndAccount) + ' Duplicate budgets based on linked SDBIP Years and linked DORDERA Account'
	
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineSDBIPYearAndAccount,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineSDBIPYearAndAccount) + ' Duplicate budgets based on linked SDBIP Years and linked DORDERA Account')
		END



		--Select BudL.AccountExtensionId, SG.YearId,AE.SdbipId as AccSDBIPID,BudH.ID as HeaderID,BudH.SdbipId as BudgetSDBIP,* from
		--	_as_DORDERA_BudgetLine BudL
		--	LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
		--	LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
		--	LEFT JOIn _as_DORDERA_SdbipGoals SG on SG.ID = BudY.SDBIPGoalsID
		--	LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = Budl.AccountExtensionId		
		--	RIGHT JOIN (
		--Select SG.YearID, Budl.AccountExtensionId from _as_DORDERA_BudgetLine BudL
		--								LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
		--								LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
		--								LEFT JOIn _as_DORDERA_SdbipGoals SG on SG.ID = BudY.SDBIPGoalsID																				
		--											group by SG.YearID, Budl.AccountExtensionId,BudY.BudgetTypeid
		--											Having  Count(*) >1) dups on Dups.AccountExtensionId = BudL.AccountExtensionId
		--																		   AND Dups.YearId =  SG.YearId
		--order by BudL.AccountExtensionId, SG.YearId

		--Select * from _as_DORDERA_AccountExtension
		------------------------------------------
		----------------------------------------


		DECLARE @BudgetLineAccHea INT

		SELECT @BudgetLineAccHea  = COALESCE((Select SUM(dupc) from (
										SELECT COunt(*) as dupc from(
												SELECT BudH.ID, Budl.AccountExtensionId
												from _as_DORDERA_BudgetLine BudL
												LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
												LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
												GROUP BY BudH.ID, Budl.AccountExtensionId) Test
										group by Test.AccountExtensionId
										having COunt(*)>1
											)as Dups),0)						
	
		IF @BudgetLineAccHea = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgets based on linked Account and Budgetheader'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Success',0,'Complete: There are no duplicate budgets based on linked Account and Budgetheader')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetLineAccHea) + ' Duplicate budgets based on linked Account and Budgetheader'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Budgetlines','Failed',@BudgetLineAccHea,'Failed: There are ' + CONVERT(varchar(10), @BudgetLineAccHea) + ' Duplicate budgets based on linked Account and Budgetheader')
		END


		--SELECT Test.AccountExtensionId as dupc from(
		--		SELECT BudH.ID, Budl.AccountExtensionId
		--		from _as_DORDERA_BudgetLine BudL
		--		LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
		--		LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
		--		GROUP BY BudH.ID, Budl.AccountExtensionId) Test
		--	group by Test.AccountExtensionId
		--	having COunt(*)>1

		--Select BudH.ID,* from _as_DORDERA_BudgetLine BudL 
		--LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
		--		LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID						
		--where AccountExtensionId = 32048






		PRINT '------------------------------------------'
		PRINT '-------END OF BUDGETLINE CHECK---------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
		-----------------------------------------------------------------------------
		---------------------------END of BudgetLines--------------------------------
		-----------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Start of BudgetYears------------------------------
		-----------------------------------------------------------------------------

		PRINT '------------------------------------------'
		PRINT '-------START OF BUDGETYEARS CHECK---------'
		PRINT '------------------------------------------'
		

		-- CHECK THE BudgetType ID's
		-- How are the types linked backinto the 
		-- Update queries above with the BudgetTypeID as a group checker
		--1) Has headers
		--2) Has goals
		--3) Is Unique
		-----------------------------------------------------------------------------

		--1) Has headers
		-----------------------------------------------------------------------------
		DECLARE @BudgetYearsHeader INT

		SELECT @BudgetYearsHeader  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetYear 
										where BudgetHeaderID not in (select ID from _as_DORDERA_BudgetHeader)),0)					

		IF @BudgetYearsHeader = 0 
			BEGIN
				PRINT 'Complete: There are no budget years that are linked to a non existing header'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Success',0,'Complete: There are no budget years that are linked to a non existing header')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsHeader) + ' budget years that are linked to non existing headers'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Failed',@BudgetYearsHeader,'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsHeader) + ' budget years that are linked to non existing headers')
		END

		--2) Has goals
		-----------------------------------------------------------------------------
		DECLARE @BudgetYearsGoals INT

		SELECT @BudgetYearsGoals  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetYear 
										where SDbipGoalsID not in (select ID from _as_DORDERA_SdbipGoals)),0)					

		IF @BudgetYearsGoals = 0 
			BEGIN
				PRINT 'Complete: There are no budget years that are linked to a non existing SDBIPYears'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Success',0,'Complete: There are no budget years that are linked to a non existing SDBIPYears')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsGoals) + ' budget years that are linked to non existing SDBIPYears'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Failed',@BudgetYearsGoals,'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsGoals) + ' budget years that are linked to non existing SDBIPYears')
		END


		--3) Is Unique
		-----------------------------------------------------------------------------
		DECLARE @BudgetYearsUnique INT

		SELECT @BudgetYearsUnique  = COALESCE((Select SUM(DupY) from (
																Select count(*) as DupY from _as_DORDERA_BudgetYear
																	GROUP BY BudgetHeaderId,SdbipGoalsId,BudgetTypeId																											
																	Having  Count(*) >1) as Dups),0)	

									





--SELECT * from _as_DORDERA_BudgetYear where YearId is NULL



--		SELECT * from _as_DORDERA_BudgetYear where BudgetHeaderId not in  (select ID from  _as_DORDERA_BudgetHeader)
		


--		Delete from _as_DORDERA_BudgetYear where ID in (
--		60246)

--	Delete from _as_DORDERA_BudgetYear where ID in(

--50655
--,50656
--,50657)

--	Select * from _as_DORDERA_BudgetHeader where SdbipId  = 20020
--	Select * from _as_DORDERA_Sdbip where code = 'ROAD'
--	Select * from _as_DORDERA_BudgetYear where BudgetHeaderId = 20018
--Select * from _as_DORDERA_BudgetLine  where BudgetYearId in (

--50655
--,50656
--,50657)

--		Select
--		* from _as_DORDERA_BudgetYear BUDY
--		where (Select count(*) as DupY from _as_DORDERA_BudgetYear BUDY2 where BUDY2.BudgetHeaderId=BUDY.BudgetHeaderId AND  BUDY2.SdbipGoalsId=BUDY.SdbipGoalsId AND BUDY2.BudgetTypeId = BUDY.BudgetTypeId)
--			>1
		


		--Select * from _as_DORDERA_BudgetLine BL where BudgetYearId in 
		--(Select
		--ID from _as_DORDERA_BudgetYear BUDY
		--where (Select count(*) as DupY from _as_DORDERA_BudgetYear BUDY2 where BUDY2.BudgetHeaderId=BUDY.BudgetHeaderId AND  BUDY2.SdbipGoalsId=BUDY.SdbipGoalsId AND BUDY2.BudgetTypeId = BUDY.BudgetTypeId)
		--	>1)
			







--41621

--SELECT * from  _as_DORDERA_BudgetHeader where id = 30086
--SELECT * from  _as_DORDERA_BudgetHeader where id = 30087
--SELECT * from  _as_DORDERA_BudgetHeader where id = 30088
--SELECT * from  _as_DORDERA_BudgetHeader where id = 30089

--Select * from _as_DORDERA_Sdbip where ID = 30089
--Select * from _as_DORDERA_Sdbip where ID = 30090
--Select * from _as_DORDERA_Sdbip where ID = 30091
--Select * from _as_DORDERA_Sdbip where ID = 20088

--Select * from  _as_DORDERA_SdbipGoals where SdbipId = 30089
--Select * from  _as_DORDERA_SdbipGoals where SdbipId = 30090
--Select * from  _as_DORDERA_SdbipGoals where SdbipId = 30091
--Select * from  _as_DORDERA_SdbipGoals where SdbipId = 20088


--Select * from _as_DORDERA_BudgetLine BL  where Bl.BudgetYearId in(
--Select ID from _as_DORDERA_BudgetYear where SdbipGoalsId in (
--	Select ID from  _as_DORDERA_SdbipGoals where SdbipId = 30089
--		UNION ALL
--	Select ID from  _as_DORDERA_SdbipGoals where SdbipId = 30090
--		UNION ALL
--	Select ID from  _as_DORDERA_SdbipGoals where SdbipId = 30091
--	UNION ALL
--	Select ID from  _as_DORDERA_SdbipGoals where SdbipId = 20088
--)
--)


----		Select * from _as_DORDERA_BudgetYear where ID in (110266
----,110267
----,110276
----,110277)

----Order by AccountExtensionId asc

--Select
-- Bl.AccountExtensionId as AccountID,
-- BH.SdbipId as headerSDBIP,
-- AE.SdbipId as AccountSDBIP
--  FROM _as_DORDERA_BudgetLine BL
--LEFT JOIN _as_DORDERA_BudgetYear  BuY on Buy.ID = Bl.BudgetYearId
--LEFT JOIN _as_DORDERA_BudgetHeader BH on BH.ID =Buy.BudgetHeaderId
--LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = BL.AccountExtensionId
--where BuY.SdbipGoalsId =0

--Select * from _as_DORDERA_AccountExtension where ID in (Select Distinct(AccountExtensionId)  FROM _as_DORDERA_BudgetLine BL
--LEFT JOIN _as_DORDERA_BudgetYear  BuY on Buy.ID = Bl.BudgetYearId
--where BuY.SdbipGoalsId =0)







--Select * from _as_DORDERA_BudgetYear where SdbipGoalsId = 0

--Select * from _as_DORDERA_Budgetheader where ID = 40010
--Select * from _as_DORDERA_Budgetheader where ID = 40011

--Select * from _as_DORDERA_Sdbip where ID = 40012
--Select * from _as_DORDERA_Sdbip where ID = 40013

		--Delete  from _as_DORDERA_BudgetYear where ID in (51045)
		-- DELETE FROM  _as_DORDERA_BudgetLine  where BudgetYearId in (51045)


	--Select	* from _as_DORDERA_BudgetLine where BudgetYearId in (51045)


--UPDATE  _as_DORDERA_BudgetLine set BudgetYearId = 30185 where BudgetYearId = 30186
--UPDATE  _as_DORDERA_BudgetLine set BudgetYearId = 30187 where BudgetYearId = 30188
--DELETE FROM _as_DORDERA_BudgetYear where ID =51045
--DELETE FROM _as_DORDERA_BudgetLine where BudgetYearId =20022

--Select * from _as_DORDERA_SegmentModel


--			Delete  from _as_DORDERA_BudgetYear where ID in (

----21925
--21926
--,21927
--,21928
--,21929
--,21930)







		IF @BudgetYearsUnique = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgetsyears based on Header,SDBIPGoal and type'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Success',0,'Complete: There are no duplicate budgetsyears based on Header,SDBIPGoal and type')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsUnique) + ' Duplicate Budgetyears based on Header,SDBIPGoal and type'				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Failed',@BudgetYearsUnique,'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsUnique) + ' Duplicate Budgetyears based on Header,SDBIPGoal and type')
		END

		-----------------------------------------------------------------------------
		DECLARE @BudgetYearsTypeGoal INT

		SELECT @BudgetYearsTypeGoal  = COALESCE((Select SUM(DupY) from (
																Select count(*) as DupY from _as_DORDERA_BudgetYear B
																LEFT JOIN _as_DORDERA_SdbipGoals S on S.ID = B.SdbipGoalsId
																	GROUP BY S.ID,B.BudgetTypeId																											
																	Having  Count(*) >1) as Dups),0)	

		
		IF @BudgetYearsTypeGoal = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgetsyears based on SDBIPGoalID and type'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Success',0,'Complete: There are no duplicate budgetsyears based on SDBIPGoalID and type')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsTypeGoal) + ' Duplicate Budgetyears based on SDBIPGoalID and type'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Failed',@BudgetYearsTypeGoal,'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsTypeGoal) + ' Duplicate Budgetyears based on SDBIPGoalID and type')
		END

		
--DELETE FROM  _as_DORDERA_BudgetYear where ID in (
--		24269
--,24270
--,24271
--,24272)

--DELETE FROM  _as_DORDERA_BudgetLine where BudgetYearId in (
--		24269
--,24270
--,24271
--,24272)


	-----------------------------------------------------------------------------
		DECLARE @BudgetYearsUniqueSDBIP INT

		SELECT @BudgetYearsUniqueSDBIP  = COALESCE((Select SUM(DupY) from (
																Select count(*) as DupY from _as_DORDERA_BudgetYear B
																LEFT JOIN _as_DORDERA_SdbipGoals S on S.ID = B.SdbipGoalsId
																	GROUP BY B.BudgetHeaderId,S.YearID,B.BudgetTypeId																											
																	Having  Count(*) >1) as Dups),0)	

		
		IF @BudgetYearsUniqueSDBIP = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate budgetsyears based on Header,SDBIPYear and type'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Success',0,'Complete: There are no duplicate budgetsyears based on Header,SDBIPYear and type')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsUniqueSDBIP) + ' Duplicate Budgetyears based on Header,SDBIPYEar and type'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Failed',@BudgetYearsUniqueSDBIP,'Failed: There are ' + CONVERT(varchar(10), @BudgetYearsUniqueSDBIP) + ' Duplicate Budgetyears based on Header,SDBIPYEar and type')
		END
	
		
		------------------
		------------------ More budget years than SDBIP allows for:
		DECLARE @BudgetYearCount INT

		SELECT @BudgetYearCount  = COALESCE((Select Count(*) from (
										SELECT Budy.BudgetHeaderId,S.PeriodYearToID,S.PeriodyearFromID,Budy.BudgetTypeID, COUNT(*) as NrOfYears FROM _as_DORDERA_BudgetYear Budy
										LEFT JOIN  	_as_DORDERA_BudgetHeader BudH on BudH.ID = Budy.BudgetHeaderId 
										LEFT JOIN  _as_DORDERA_Sdbip S on S.ID =  Budh.SdbipId
											GROUP BY Budy.BudgetHeaderId,S.PeriodYearToID,S.PeriodyearFromID,Budy.BudgetTypeID
											HAVING  COUNT(*) > (S.PeriodYearToID - S.PeriodyearFromID +1) )		A										
											),0)	
		
		IF @BudgetYearCount = 0 
			BEGIN
				PRINT 'Complete: the number of budget years are equal to the years setup by the SDBIP'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Success',0,'Complete: the number of budget years are equal to the years setup by the SDBIP')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetYearCount) + ' SDBIPS/Headers found where the number of budgetyears exceed the number of SDBIP years'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetYears','Failed',@BudgetYearCount,'Failed: There are ' + CONVERT(varchar(10), @BudgetYearCount) + ' SDBIPS/Headers found where the number of budgetyears exceed the number of SDBIP years')
		END
	




		PRINT '------------------------------------------'
		PRINT '-------END OF BUDGETYEARS CHECK-----------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
		-----------------------------------------------------------------------------
		---------------------------END of BudgetYears--------------------------------
		-----------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Start of BudgetHeaders----------------------------
		-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF BUDGETHEADER CHECK--------'
		PRINT '------------------------------------------'
		
		--1) Has SDBIP?
		--2) Has Budgets? (warning only)
		--3) Has Duplicates?
		-----------------------------------------------------------------------------
				

		--1) Has SDBIP?
		-----------------------------------------------------------------------------
		DECLARE @BudgetHeaderHasSDBIP INT

		SELECT @BudgetHeaderHasSDBIP  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetHeader
										WHERE SdbipId NOT IN (Select ID from _as_DORDERA_Sdbip)),0)			

		IF @BudgetHeaderHasSDBIP = 0 
			BEGIN
				PRINT 'Complete: There are no BudgetHeaders that are linked to non exisiting SDBIPS'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetHeader','Success',0,'Complete: There are no BudgetHeaders that are linked to non exisiting SDBIPS')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetHeaderHasSDBIP) + ' Budgetheaders that are linked to SDBIPS that are non exisiting'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetHeader','Failed',@BudgetHeaderHasSDBIP,'Failed: There are ' + CONVERT(varchar(10), @BudgetHeaderHasSDBIP) + ' Budgetheaders that are linked to SDBIPS that are non exisiting')
		END
		
		
		--2) Has Budgets? (warning only)
		-----------------------------------------------------------------------------
		DECLARE @BudgetHeaderHasLines INT

		SELECT @BudgetHeaderHasLines  = COALESCE((Select COUNT(*) from _as_DORDERA_BudgetHeader H
										WHERE (
												Select count(*) from _as_DORDERA_BudgetLine BudL
														LEFT JOIN _as_DORDERA_BudgetYear BudY on  BudY.ID = BudL.BudgetYearID
														LEFT JOIN _as_DORDERA_BudgetHeader BudH on BudH.ID  = BudY.BudgetHeaderID
															where Budh.ID = H.ID) =0),0)			

		IF @BudgetHeaderHasLines = 0 
			BEGIN
				PRINT 'Complete: There are no BudgetHeaders that do not have budgetlines'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetHeader','Success',0,'Complete: There are no BudgetHeaders that do not have budgetlines')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @BudgetHeaderHasLines) + ' Budgetheaders that have no budgetlines'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetHeader','Warning',@BudgetHeaderHasLines,'Warning: There are ' + CONVERT(varchar(10), @BudgetHeaderHasLines) + ' Budgetheaders that have no budgetlines')
		END
				


		--3) Has Duplicates?
		-----------------------------------------------------------------------------
		DECLARE @BudgetHeaderDupl INT

		SELECT @BudgetHeaderDupl  = COALESCE((Select SUM(DupY) from (
																Select count(*) as DupY from _as_DORDERA_BudgetHeader B
																	GROUP BY B.SdbipID																											
																	Having  Count(*) >1) as Dups),0)	

		
		IF @BudgetHeaderDupl = 0 
			BEGIN
				PRINT 'Complete: There are no on BudgetHeader based on SDBIPID'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetHeader','Success',0,'Complete: There are no on BudgetHeader based on SDBIPID')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @BudgetHeaderDupl) + 'BudgetHeader duplicates based on based on SDBIPID '
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA BudgetHeader','Failed',@BudgetHeaderDupl,'Failed: There are ' + CONVERT(varchar(10), @BudgetHeaderDupl) + 'BudgetHeader duplicates based on based on SDBIPID ')
		END




		PRINT '------------------------------------------'
		PRINT '-------END OF BUDGETHEADER CHECK----------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''

		-----------------------------------------------------------------------------
		---------------------------END of BudgetHeaders------------------------------
		-----------------------------------------------------------------------------


	-----------------------------------------------------------------------------
	---------------------------END of Budgets------------------------------------
	-----------------------------------------------------------------------------
	
		-----------------------------------------------------------------------------
		---------------------------Start of SDBIP----------------------------
		-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF SDBIP CHECK---------------'
		PRINT '------------------------------------------'
		
		--1) Has Strategic object?
		--2) Has IDP?
		--3) Has Department?
		--4) Has B2B?
		--5) Has Area?
		--6)Has duplicates?
		-----------------------------------------------------------------------------
				
		--1) Has Strategic object?
		-----------------------------------------------------------------------------
		DECLARE @SDBIPSTO int
		SELECT @SDBIPSTO  = COALESCE((Select COUNT(*) from _as_DORDERA_Sdbip
										where StrategicObjectiveId NOT IN (Select ID from _as_DORDERA_StrategicObjective))
									,0)			

		IF @SDBIPSTO = 0 
			BEGIN
				PRINT 'Complete: There are no SDBIPS that are linked to a non existing Strategic object'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no SDBIPS that are linked to a non existing Strategic object')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPSTO) + ' SDBIPS that are linked to non existing Strategic objects'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPSTO,'Warning: There are ' + CONVERT(varchar(10), @SDBIPSTO) + ' SDBIPS that are linked to non existing Strategic objects')
		END
				
		--2) Has IDP?
		-----------------------------------------------------------------------------
		DECLARE @SDBIPIDP int
		SELECT @SDBIPIDP  = COALESCE((Select COUNT(*) from _as_DORDERA_Sdbip
										where IDPID NOT IN (Select ID from _as_DORDERA_Idp))
									,0)			

		IF @SDBIPIDP = 0 
			BEGIN
				PRINT 'Complete: There are no SDBIPS that are linked to a non existing IDP'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no SDBIPS that are linked to a non existing IDP')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPIDP) + ' SDBIPS that are linked to non existing IDP'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPIDP,'Warning: There are ' + CONVERT(varchar(10), @SDBIPIDP) + ' SDBIPS that are linked to non existing IDP')
		END

		--3) Has Department?
		-----------------------------------------------------------------------------
		DECLARE @SDBIPDep int
		SELECT @SDBIPDep  = COALESCE((Select COUNT(*) from _as_DORDERA_Sdbip
										where ResponsibleDepartmentID NOT IN (Select ID from _as_DORDERA_Department))
									,0)			

		IF @SDBIPDep = 0 
			BEGIN
				PRINT 'Complete: There are no SDBIPS that are linked to a non existing Departments'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no SDBIPS that are linked to a non existing Departments')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPDep) + ' SDBIPS that are linked to non existing Departments'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPDep,'Warning: There are ' + CONVERT(varchar(10), @SDBIPDep) + ' SDBIPS that are linked to non existing Departments')
		END

		--4) Has B2B?
		-----------------------------------------------------------------------------
		DECLARE @SDBIPb2b int
		SELECT @SDBIPb2b  = COALESCE((Select COUNT(*) from _as_DORDERA_Sdbip
										where B2bID NOT IN (Select ID from _as_DORDERA_B2B))
									,0)			

		IF @SDBIPb2b = 0 
			BEGIN
				PRINT 'Complete: There are no SDBIPS that are linked to a non existing b2b'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no SDBIPS that are linked to a non existing b2b')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPb2b) + ' SDBIPS that are linked to non existing b2b'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPb2b,'Warning: There are ' + CONVERT(varchar(10), @SDBIPb2b) + ' SDBIPS that are linked to non existing b2b')
		END



		--5) Has Area?
		-----------------------------------------------------------------------------
		DECLARE @SDBIPArea int
		SELECT @SDBIPArea = COALESCE((Select COUNT(*) from _as_DORDERA_Sdbip
										where AreaID NOT IN (Select ID from _as_DORDERA_Area))
									,0)			

		IF @SDBIPArea = 0 
			BEGIN
				PRINT 'Complete: There are no SDBIPS that are linked to a non existing Area'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no SDBIPS that are linked to a non existing Area')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPArea) + ' SDBIPS that are linked to non existing Area'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPArea,'Warning: There are ' + CONVERT(varchar(10), @SDBIPArea) + ' SDBIPS that are linked to non existing Area')
		END
	

		--6)Has duplicates?
		-----------------------------------------------------------------------------
		DECLARE @SDBIPDup int
		SELECT @SDBIPDup = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_Sdbip
											GROUP BY Code,Name
											HAVING Count(*) >1) as Dups),0)		
		
		

		IF @SDBIPDup = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate SDBIP, based on Code'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no duplicate SDBIP, based on Code')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPDup) + ' duplicate SDBIP, based on Code'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPDup,'Warning: There are ' + CONVERT(varchar(10), @SDBIPDup) + ' duplicate SDBIP, based on Code')
		END	
		-----------------------------------------------------------------------------
		DECLARE @SDBIPDup2 int
		SELECT @SDBIPDup2 = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_Sdbip
											GROUP BY Code
											HAVING Count(*) >1) as Dups),0)		
		
		

		IF @SDBIPDup2 = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate SDBIP, based on Code and Name'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no duplicate SDBIP, based on Code and Name')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPDup2) + ' duplicate SDBIP, based on Code and Name'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Warning',@SDBIPDup2,'Warning: There are ' + CONVERT(varchar(10), @SDBIPDup2) + ' duplicate SDBIP, based on Code and Name')
		END	
		-----------------------------------------------------------------------------
		DECLARE @SDBIPDup3 int
		SELECT @SDBIPDup3 = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_Sdbip
											GROUP BY Code,Name,InternalVersion
											HAVING Count(*) >1) as Dups),0)		
		
		

		IF @SDBIPDup3 = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate SDBIP, based on Code,Name and InternalVersion'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Success',0,'Complete: There are no duplicate SDBIP, based on Code,Name and InternalVersion')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @SDBIPDup3) + ' duplicate SDBIP, based on Code,Name and InternalVersion'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIP','Failed',@SDBIPDup3,'Warning: There are ' + CONVERT(varchar(10), @SDBIPDup3) + ' duplicate SDBIP, based on Code,Name and InternalVersion')
		END	
		-----------------------------------------------------------------------------



		--DECLARE SDBIPCursor CURSOR FOR
		--	SELECT ID,Code,Name,InternalVersion FROM _as_DORDERA_Sdbip				
		----Cursor declares:
		--DECLARE @IDSDBIP Int
		--DECLARE @SDBIPCode varchar(255)
		--DECLARE @SDBIPName varchar(255)
		--DECLARE @SDBIPVersion int
		--OPEN SDBIPCursor
				
		---- Here we loop through all lines:
		--FETCH NEXT FROM SDBIPCursor INTO @IDSDBIP,@SDBIPCode,@SDBIPName,@SDBIPVersion
		--WHILE @@FETCH_STATUS = 0
		--	BEGIN	
				
		--		Declare @NrofSDBIPS int
		--		SELECT @NrofSDBIPS = (SELECT Count(*) FROM _as_DORDERA_Sdbip
		--									 WHERE Code = @SDBIPCode 
		--									 AND Name = @SDBIPName
		--										GROUP BY code,Name
		--											 HAVING COUNT(*) >1)
		--		IF (@NrofSDBIPS > 1)
		--		BEGIN
		--			PRINT 'Double:'
		--			PRINT @SDBIPCode
		--			PRINT @SDBIPName
		--		END

		--		--We will also check that the unique internalversion numbers >1 (otherwise something else is going on.....
		--		IF ((@NrofSDBIPS > 1) AND ((SELECT COUNT(DISTINCT(InternalVersion)) from _as_DORDERA_Sdbip where  Code = @SDBIPCode AND Name = @SDBIPName) >1))   BEGIN
					
		--			PRINT 'Test Start Deletion of SDBIP'
					
		--		ENd
				
		--	--CURSOR NEXT: SDBIPCursor
		--	FETCH NEXT FROM SDBIPCursor INTO @IDSDBIP,@SDBIPCode,@SDBIPName,@SDBIPVersion
		--END --WHILE @@FETCH_STATUS... SDBIPCursor
		----Cleaning up cursor:
		--CLOSE SDBIPCursor
		--DEALLOCATE SDBIPCursor

		--Select * from  _as_DORDERA_Sdbip where code = 'BTO001'

		PRINT '------------------------------------------'
		PRINT '-------END OF SDBIP CHECK-----------------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''

		-----------------------------------------------------------------------------
		---------------------------END of SDBIP--------------------------------------
		-----------------------------------------------------------------------------


		-----------------------------------------------------------------------------
		---------------------------Start of SDBIP----------------------------
		-----------------------------------------------------------------------------
		PRINT '------------------------------------------'
		PRINT '-------START OF IDP CHECK-----------------'
		PRINT '------------------------------------------'
		
				
		--1)Has duplicates?
		-----------------------------------------------------------------------------
		
		--1) Has duplicates?
			DECLARE @IDPDup int
		SELECT @IDPDup = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_Idp
											GROUP BY Code,Name
											HAVING Count(*) >1) as Dups),0)		
		
		

		IF @IDPDup = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate SDBIP, based on Code'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA IDP','Success',0,'Complete: There are no duplicate SDBIP, based on Code')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @IDPDup) + ' duplicate SDBIP, based on Code'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA IDP','Failed',@IDPDup,'Warning: There are ' + CONVERT(varchar(10), @IDPDup) + ' duplicate SDBIP, based on Code')
		END	
		-----------------------------------------------------------------------------
		DECLARE @IDPDup2 int
		SELECT @IDPDup2 = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_Idp
											GROUP BY Code
											HAVING Count(*) >1) as Dups),0)		
		
		

		IF @IDPDup2 = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate IDP, based on Code and Name'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA IDP','Success',0,'Complete: There are no duplicate IDP, based on Code and Name')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @IDPDup2) + ' duplicate IDP, based on Code and Name'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA IDP','Failed',@IDPDup2,'Warning: There are ' + CONVERT(varchar(10), @IDPDup2) + ' duplicate IDP, based on Code and Name')
		END	
		-----------------------------------------------------------------------------
		DECLARE @IDPDup1 int
		SELECT @IDPDup1 = COALESCE((Select SUM(DupY) from (
											
											Select Count(*) as DupY from _as_DORDERA_Idp
											GROUP BY Code,Name,InternalVersion
											HAVING Count(*) >1) as Dups),0)		
		
		

		IF @IDPDup1 = 0 
			BEGIN
				PRINT 'Complete: There are no duplicate IDP, based on Code,Name and InternalVersion'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA IDP','Success',0,'Complete: There are no duplicate IDP, based on Code,Name and InternalVersion')
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @IDPDup1) + ' duplicate IDP, based on Code,Name and InternalVersion'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA IDP','Failed',@IDPDup1, 'Warning: There are ' + CONVERT(varchar(10), @IDPDup1) + ' duplicate IDP, based on Code,Name and InternalVersion')
		END	
		-----------------------------------------------------------------------------


		PRINT '------------------------------------------'
		PRINT '-------END OF IDP CHECK-------------------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''

		-------------------------------------------------------------------------------
		-----------------------------END of IDP----------------------------------------
		-------------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Start of SDBIPGoals--------------------------------------
		-----------------------------------------------------------------------------


		------------------ More budget years than SDBIP allows for:
		DECLARE @SDBIPGoalCount INT

		SELECT @SDBIPGoalCount  = COALESCE((Select Count(*) from (
										SELECT S.ID,S.PeriodYearToID , S.PeriodyearFromID, COUNT(*) as NrOfYears FROM _as_DORDERA_sdbipGoals SG
										LEFT JOIN  _as_DORDERA_Sdbip S on S.ID =  SG.SdbipId
											GROUP BY S.ID,S.PeriodYearToID , S.PeriodyearFromID
											HAVING  COUNT(*) > (S.PeriodYearToID - S.PeriodyearFromID +1) )		A										
											),0)	
		
		IF @SDBIPGoalCount = 0 
			BEGIN
				PRINT 'Complete: the number of SDBIPGoals are equal to the years setup by the SDBIP'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIPGoals','Success',0,'Complete: the number of SDBIPGoals are equal to the years setup by the SDBIP')
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @SDBIPGoalCount) + ' SDBIPS/Headers found where the number of SDBIPGoals exceed the number of SDBIP years'
				
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA SDBIPGoals','Failed',@SDBIPGoalCount,'Failed: There are ' + CONVERT(varchar(10), @SDBIPGoalCount) + ' SDBIPS/Headers found where the number of SDBIPGoals exceed the number of SDBIP years')
		END

		-----------------------------------------------------------------------------
		---------------------------END of SDBIPGoals--------------------------------------
		-----------------------------------------------------------------------------

--------------------------------------------------------------------------------
---------------------------END of validation------------------------------------
--------------------------------------------------------------------------------
Select * from #ValidationResults
where Status in ('Failed')

END";
			}
		}
		#endregion
	}
}
