/*
 * Supplies, through one property of the partial StoredProcedures class, the T-SQL text that
 * creates the stored procedure _as_sp_ValidationSwitchScript. When run, that procedure performs a
 * fixed series of consistency checks over the DORDERA segment and account tables, the Sage
 * accounts and segments, the all-versions tables and the SCOA version tables. Each check counts
 * the rows that break one rule, prints a message and stores one Success, Failed or Warning row in
 * a temporary results table. The C# code only returns the text; executing it against a database
 * and then calling the procedure happen elsewhere.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace BudgetModule
{
    public partial class StoredProcedures
    {
        /// <summary>
        /// Internal and read-only; every read yields the same verbatim literal. The script has no
        /// GO separators and opens with CREATE PROCEDURE, so it must be sent as one batch. A second
        /// execution against a database that already holds a procedure of that name fails in SQL
        /// Server unless the procedure is dropped first.
        /// </summary>
        internal string CreateValidationSwitchScript
        {
            // Reads and changes no state, so it can be called any number of times. Because the
            // text is a C# verbatim string, only double quotes would need doubling, and the SQL
            // single quotes inside need no escaping.
            get
            {
                // Order matters in the script. The current MPBM SCOA table is made active before
                // the first block, whose checks join ActiveSCOAVersion. The cursor then calls
                // _as_sp_SetSCOAActiveTable for each row of _as_SCOA_ScoaVersions and repeats the
                // per-version checks. Duplicate counts add up whole groups and fall back to 0
                // through COALESCE, so two codes each used twice give 4, not 2. The Sage-account
                // comparisons run only when the MPBM and Sage version IDs are equal. The final
                // SELECT returns only Failed rows, so Warning rows are printed but not returned.
                return @"-- =============================================
-- Description:	This Stored proc check if there are any datbase
-- Call: exec _as_DORDERA_ValidateDatabase6_2
-- =============================================
CREATE PROCEDURE [dbo]._as_sp_ValidationSwitchScript
AS
SET NOCOUNT ON
BEGIN

--------------------------------------------------------------------------------
--------------------Validate the data inside the DORDERA App ----------------------
--------------------Table version-----------------------------------------------
--------------------------------------------------------------------------------
---------Date: 03/04/2017-------------------------------------------------------
--------------------------------------------------------------------------------
IF OBJECT_ID('tempdb..#ValidationResults') IS NOT NULL BEGIN
    DROP TABLE #ValidationResults
END

DECLARE @Message as Varchar(max)
DECLARE @MPBMSCOAVersionID as INT		-- Get from _as_DORDERA_MunicipalSettings --CurrentMPBMSCOAVersionId
DECLARE @SageSCOAVersionID as INT		-- Get from _as_DORDERA_MunicipalSettings --CurrentSageSCOAVersionid
Declare @V as Varchar(40) 

--Table with errors and messages:
Create Table #ValidationResults
	(
		 Category varchar(100)
		,Status varchar(50)
		,Errors int
		,Message varchar(2000)
	)

	--Lets start with the DORDERA:

	SELECT @V = 
	(SELECT ScoaTableName FROM [SCOA].dbo._as_SCOA_ScoaVersions where ID = 	(SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentMPBMSCOAVersionId'))
	EXEC _as_sp_SetSCOAActiveTable @V
	
	SELECT @MPBMSCOAVersionID = (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentMPBMSCOAVersionId')	-- Global DORDERA settings table
	SELECT @SageSCOAVersionID =  (SELECT VALUE from _as_DORDERA_MunicipalSettings where Name = 'CurrentSageSCOAVersionid')	-- Global DORDERA settings table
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
															GROUP BY NodeGuid,SCOAVersion
															HAVING Count(*) >1) as Dups),0)		
	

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
															GROUP BY Code,SCOAVERSION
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
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE COALESCE(Scoa.BreakDownAllowed,'') = 'Required'
											AND CHARINDEX ('-',S.Code,1)  =0),0)


		--SELECT * FROM _as_DORDERA_SegmentModel	S
		--									LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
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

	
		--7) Internalbreakdown is wrong	
		-----------------------------------------------------------------------------

		DECLARE @Segmentinternalbreakdown int
		SELECT @Segmentinternalbreakdown = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE 
											   (COALESCE(Scoa.BreakDownAllowed,'') = 'Required' and S.InternalBreakDownNumber = 0)
											OR (COALESCE(Scoa.BreakDownAllowed,'') = 'No' AND (CHARINDEX ('-',S.Code,1) <>0  OR S.InternalBreakDownNumber <> 0))
											OR (S.InternalBreakDownNumber <> RIGHT(S.Code, Len(S.Code) - CASE WHEN CHARINDEX ('-',S.Code,1) = 0 THEN Len(S.Code) ELSE CHARINDEX ('-',S.Code,1) END))  ),0)	
		

		--SELECT * FROM _as_DORDERA_SegmentModel	S
		--									LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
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


		

		--7) Moved accounts on SDBIP?
		-----------------------------------------------------------------------------
		DECLARE @AccountMov INT

		SELECT @AccountMov  = COALESCE((Select COUNT(*)
				 from _AS_DORDERA_BudgetLine BUdl
					LEFT JOIN _AS_DORDERA_BudgetYear Budy on Budy.ID = Budl.BudgetYearID
					LEFT JOIN _AS_DORDERA_BudgetHeader BudH on BudH.ID = Budy.BudgetHeaderID
					LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID = BudL.AccountExtensionID
					WHERE COALESCE(AE.SDBIPID,-1) <> COALESCE(BudH.SDBIPID,0)),0)									
			
		



		IF @AccountMov = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are Linked to the correct SDBIP and Budgets'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are Linked to the correct SDBIP and Budgets')
		
		END
		ELSE
			BEGIN
				PRINT 'Warning: There are ' + CONVERT(varchar(10), @AccountMov) + ' accounts that are no longer linked to their budget. They are now moved to a different SDBIP?)'
			
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Failed',@AccountMov,'Warning: There are ' + CONVERT(varchar(10), @AccountMov) + ' accounts that are no longer linked to their budget. They are now moved to a different SDBIP?)')
		END




	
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
															COALESCE(S0.Code,'')+'/'+COALESCE(S1.Code,'')+'/'+COALESCE(S2.Code,'')+'/'+COALESCE(S3.Code,'')+'/'+COALESCE(S4.Code,'')+'/'+COALESCE(S5.Code,'') +
															CASE WHEN COALESCE(S6.Code,'')  <> '' THEN +'/'+COALESCE(S6.Code,'')  Else ''  END as SegmentModelAccount
															
															
															
															FROM _as_DORDERA_AccountExtension A
																									LEFT JOIN  _as_DORDERA_SegmentModel S0 on S0.ID =  A.SegmentModel0Id
																									LEFT JOIN  _as_DORDERA_SegmentModel S1 on S1.ID =  A.SegmentModel1Id
																									LEFT JOIN  _as_DORDERA_SegmentModel S2 on S2.ID =  A.SegmentModel2Id
																									LEFT JOIN  _as_DORDERA_SegmentModel S3 on S3.ID =  A.SegmentModel3Id
																									LEFT JOIN  _as_DORDERA_SegmentModel S4 on S4.ID =  A.SegmentModel4Id
																									LEFT JOIN  _as_DORDERA_SegmentModel S5 on S5.ID =  A.SegmentModel5Id
																									LEFT JOIN  _as_DORDERA_SegmentModel S6 on S6.ID =  A.SegmentModel6Id) SegmentVSAccounts
																								WHERE COALESCE(Name,'x') <> COALESCE(SegmentModelAccount,'xx'))A )
		


								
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


		--8) Not all accounts are pushed into Sage! Musts be done before switching Scoa.
		-----------------------------------------------------------------------------
		DECLARE @AccountNotPushed INT

		SELECT @AccountNotPushed  = (Select Count(*)  FROM (Select Name from _as_DORDERA_AccountExtension where status <> 4 ) A)
	

		IF @AccountNotPushed = 0 
			BEGIN
				PRINT 'Complete: All DORDERA Accounts are pushed into Sage'
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Success',0,'Complete: All DORDERA Accounts are pushed into Sage')
		
		END
		ELSE
			BEGIN
				PRINT 'Failed: There are ' + CONVERT(varchar(10), @AccountNotPushed) + ' which are not pushed into Sage'
				
		INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values
												('DORDERA Accounts','Warning',@AccountNotPushed,'Warning: There are ' + CONVERT(varchar(10), @AccountNotPushed) + ' which are not pushed into Sage')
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
	
		IF @MPBMSCOAVersionID = @SageSCOAVersionID 
			BEGIN
				--Check if there are accounts
				DECLARE @AccountNotInLine INT
				SELECT @AccountNotInLine  = COALESCE((Select COUNT(*) from Accounts A
					left join _as_DORDERA_AccountExtension AE on A.AccountLink = Ae.AccountId
					where COALESCE(A.Master_Sub_Account,'X') <> COALESCE(AE.Name,'')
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
						Where COALESCE(A.Master_Sub_Account,'X') <> COALESCE(AE.Name,'XX')
						AND COALESCE(AE.accountID,0) >0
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


						--Check if there are accounts
				DECLARE @AccountsAreInMPBMMSA INT

				SELECT @AccountsAreInMPBMMSA  = COALESCE((Select Count(*) from accounts A
				Left join _as_DORDERA_AccountExtension AE on A.Master_sub_account  = Ae.Name
				where Ae.ID is null 
				AND a.accountlink not in (select accountid from _as_DORDERA_AccountExtension where status in (2,5))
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
				DECLARE @AccountsATLink INT

				SELECT @AccountsATLink  = COALESCE((
													Select Count(*) from accounts A
														LEFT JOIN _as_DORDERA_accountExtension AE on AE.accountID = A.accountlink 
														where 
															
															((A.IaccountType is null or AE.accounttype is null)
																OR
															(A.IaccountType <> AE.accounttype))
																AND AE.Accountid is not null 
																AND AE.ScoaVersion = uiSCOAVersion
												),0)	
	
		
			--Update A Set A.IaccountType = AE.accounttype from Accounts A
			--LEFT JOIN _as_DORDERA_accountExtension AE on A.Accountlink = AE.AccountId
			--WHERE AE.ID is not null
			--AND A.IaccountType <> AE.accounttype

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


			END -- Version check for accounts Master_sub_account and name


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

	
		

	
		PRINT '------------------------------------------'
		PRINT '-------END OF Sage ACCOUNTS CHECK---------'
		PRINT '------------------------------------------'
		PRINT ''
		PRINT ''
		-----------------------------------------------------------------------------

		-----------------------------------------------------------------------------
		---------------------------Begin of AllVersion validation--------------------
		-----------------------------------------------------------------------------


		--2
		--Check if all the short codes are inline with the SCOA table, this is fun, since the scoa tables are dynamic...
		DECLARE @internalVersionNumber int
		DECLARE @ScoaTableName varchar(40)

		DECLARE AccountWizardGandalf CURSOR 
 		FORWARD_ONLY
 		FOR
			SELECT InternalVersion,ScoaTableName fROM	[SCOA].dbo._as_SCOA_ScoaVersions
 		OPEN AccountWizardGandalf 
 		FETCH NEXT FROM AccountWizardGandalf INTO @internalVersionNumber,@ScoaTableName
 				
 		WHILE @@FETCH_STATUS = 0 
 		BEGIN	
			--Set the scoa version active	
			EXEC _as_sp_SetSCOAActiveTable  @ScoaTableName -- SCOA_V6_2'




		--3) Can be found in SCOA 6.1?
		-----------------------------------------------------------------------------
		DECLARE @SegmentSCOA int
		SELECT @SegmentSCOA = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE Scoa.SCOAId is NULL
											AND S.SCOAVersion  = @internalVersionNumber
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
		

			DECLARE @MissingShortCodes int
			SELECT @MissingShortCodes =(
			SELECT 
				COUNT(*)
			 FROM (
				SELECT 
					CASE WHEN  CHARINDEX('-', SegmentsInUse) <> 0 THEN
						SUBSTRING(SegmentsInUse, 1, CHARINDEX('-', SegmentsInUse)-1)
						ELSE SegmentsInUse END AS Shortcode,

					CASE WHEN  CHARINDEX('-', SegmentsInUse) <> 0 THEN
						SUBSTRING(SegmentsInUse, CHARINDEX('-', SegmentsInUse)+1, LEN(SegmentsInUse))
						ELSE 0 END AS BreakdownNumber

						FROM 
						   (SELECT 
								CV.SegmentModel0Code,
								CV.SegmentModel1Code,
								CV.SegmentModel2Code,
								CV.SegmentModel3Code,
								CV.SegmentModel4Code,
								CV.SegmentModel5Code
							--Current version:
							FROM _as_DORDERA_AccountExtensionAllVersions CV
							WHERE CV.SCOAVersion = @internalVersionNumber
							) p
						UNPIVOT
						   (SegmentsInUse FOR SegmentIDs IN 
							  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code)
						)AS unpvt) SegmentsInVersion
				LEFT JOIN SCOA.[dbo].[ActiveSCOAVersion] AScoa on AScoa.Shortcode =SegmentsInVersion.Shortcode 
				WHERE AScoa.SCOAID IS NULL)

		IF COALESCE(@MissingShortCodes,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All shortcodes are available in the scoa table for version ' + @ScoaTableName
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @MissingShortCodes) + ' missing shortcodes in the all version table for version  '+ @ScoaTableName
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@MissingShortCodes,@Message)
		END


			--6) Link between Short code and GUID	
		-----------------------------------------------------------------------------

		DECLARE @SegmentSCOAShortcode int
		SELECT @SegmentSCOAShortcode = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId

											WHERE 
												(SELECT CASE WHEN S.InternalBreakDownNumber = 0 THEN
														S.Code
													ELSE 
														LEFT(S.Code,CASE WHEN CHARINDEX ('-',S.Code,1)-1 = -1 THEN 1 ELSE CHARINDEX ('-',S.Code,1)-1 END  )
													END) <> COALESCE(Scoa.shortcode,'')
													AND s.SegmentNumber <> 6 
													AND S.SCOAVersion  = @internalVersionNumber ),0)	
		
		--SELECT * FROM _as_DORDERA_SegmentModel	S
		--									LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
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



		--3
		--Check if we have all the Scoa Guids
		DECLARE @MissingSCOACodes int
			SELECT @MissingSCOACodes =(
			SELECT 
				COUNT(*)
			 FROM (
				SELECT 
					LEFT(SegmentsInUse,36) as SCOAID

						FROM 
						   (SELECT 
								LEFT(CV.SegmentModel0GUID,36) as SegmentModel0GUID,
								LEFT(CV.SegmentModel1GUID,36) as SegmentModel1GUID,
								LEFT(CV.SegmentModel2GUID,36) as SegmentModel2GUID,
								LEFT(CV.SegmentModel3GUID,36) as SegmentModel3GUID,
								LEFT(CV.SegmentModel4GUID,36) as SegmentModel4GUID,
								LEFT(CV.SegmentModel5GUID,36) as SegmentModel5GUID
							--Current version:
							FROM _as_DORDERA_AccountExtensionAllVersions CV
							WHERE CV.SCOAVersion = @internalVersionNumber
							) p
						UNPIVOT
						   (SegmentsInUse FOR SegmentIDs IN 
							  (SegmentModel0GUID, SegmentModel1GUID, SegmentModel2GUID, SegmentModel3GUID, SegmentModel4GUID,SegmentModel5GUID)
						)AS unpvt) SegmentsInVersion
				LEFT JOIN SCOA.[dbo].[ActiveSCOAVersion] AScoa on AScoa.scoaid =  cast(SegmentsInVersion.SCOAID as uniqueidentifier)
				WHERE AScoa.SCOAID IS NULL)

		IF COALESCE(@MissingSCOACodes,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All guids are available in the scoa table for version ' + @ScoaTableName
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @MissingSCOACodes) + ' missing guids in the all version table for version  '+ @ScoaTableName
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@MissingSCOACodes,@Message)
		END

		--4
		--Check if the shortcodes are inline with the linked guid columns.
		DECLARE @ShortcodeGuidNotInLine int
			SELECT @ShortcodeGuidNotInLine =(
				SELECT 
					COUNT(*) 
					FROM(
					SELECT
						ShortCodes.ID,
						ShortCodes.SCOAVersion,
						ShortCodes.Shortcode,
						cast(SCOAIDs.SCOAID as uniqueidentifier) as SCOAID,
						SCOATable.ShortCode as ShortCodeSCOA,
						cast(SCOATable.SCOAID as uniqueidentifier) as SCOAIDSCOA
						FROM 
						(SELECT 
								ID,
								SCOAVersion,
								CASE WHEN  CHARINDEX('-', SegmentsInUse) <> 0 THEN
									SUBSTRING(SegmentsInUse, 1, CHARINDEX('-', SegmentsInUse)-1)
									ELSE SegmentsInUse END AS Shortcode,
								CASE WHEN SegmentIDs = 'SegmentModel0Code' THEN 0
									 WHEN SegmentIDs = 'SegmentModel1Code' THEN 1
									 WHEN SegmentIDs = 'SegmentModel2Code' THEN 2
									 WHEN SegmentIDs = 'SegmentModel3Code' THEN 3
									 WHEN SegmentIDs = 'SegmentModel4Code' THEN 4
									 WHEN SegmentIDs = 'SegmentModel5Code' THEN 5 END AS SegmentNumber
					
								 FROM (
									SELECT 
										CV.ID,
										CV.SCOAVersion,
										CV.SegmentModel0Code,
										CV.SegmentModel1Code,
										CV.SegmentModel2Code,
										CV.SegmentModel3Code,
										CV.SegmentModel4Code,
										CV.SegmentModel5Code
									--Current version:
									FROM _as_DORDERA_AccountExtensionAllVersions CV
									WHERE CV.SCOAVersion = @internalVersionNumber
									) p UNPIVOT (SegmentsInUse FOR SegmentIDs IN  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code))AS unpvt
						)ShortCodes
					LEFT JOIN 				
						(SELECT 
								ID,
								SCOAVersion,
								SCOAID,
								CASE WHEN SCOAIDS = 'SegmentModel0Guid' THEN 0
									 WHEN SCOAIDS = 'SegmentModel1Guid' THEN 1
									 WHEN SCOAIDS = 'SegmentModel2Guid' THEN 2
									 WHEN SCOAIDS = 'SegmentModel3Guid' THEN 3
									 WHEN SCOAIDS = 'SegmentModel4Guid' THEN 4
									 WHEN SCOAIDS = 'SegmentModel5Guid' THEN 5 END AS SegmentNumber
								 FROM (
								SELECT 
									CV.ID,
									CV.SCOAVersion,					
									LEFT(CV.SegmentModel0Guid,36) as SegmentModel0Guid,
									LEFT(CV.SegmentModel1Guid,36) as SegmentModel1Guid,
									LEFT(CV.SegmentModel2Guid,36) as SegmentModel2Guid,
									LEFT(CV.SegmentModel3Guid,36) as SegmentModel3Guid,
									LEFT(CV.SegmentModel4Guid,36) as SegmentModel4Guid,
									LEFT(CV.SegmentModel5Guid,36) as SegmentModel5Guid
								--Current version:
								FROM _as_DORDERA_AccountExtensionAllVersions CV
								WHERE CV.SCOAVersion = @internalVersionNumber
								) p
								UNPIVOT (SCOAID FOR SCOAIDS IN  (SegmentModel0Guid, SegmentModel1Guid, SegmentModel2Guid, SegmentModel3Guid, SegmentModel4Guid,SegmentModel5Guid) )AS unpvt2
							)SCOAIDs on		SCOAIDS.ID =ShortCodes.ID
										AND SCOAIDS.SCOAVersion = ShortCodes.SCOAVersion
										AND SCOAIDS.SegmentNumber = ShortCodes.SegmentNumber
							LEFT JOIN SCOA.[dbo].[ActiveSCOAVersion] SCOATable on cast(SCOAIDs.SCOAID as uniqueidentifier)  = SCOATable.SCOAID)ShortCodeCheck
						WHERE COALESCE(ShortCodeCheck.Shortcode,'') <> COALESCE(ShortCodeCheck.ShortCodeSCOA,''))
	
					IF COALESCE(@ShortcodeGuidNotInLine,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: Shortcodes and Guids are inline for version ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @ShortcodeGuidNotInLine) + ' shortcodes and guids not inline for version  '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@ShortcodeGuidNotInLine,@Message)
					END
			
			--5
			--Check if the Break down are in line with the segment allversion table:
			DECLARE @BreakdownsSCOAInline int
			SELECT @BreakdownsSCOAInline =(
				SELECT 
					COUNT(*) 
					
					FROM(
					SELECT
						ShortCodes.ID,
						ShortCodes.SCOAVersion,
						ShortCodes.Shortcode,
						CASE WHEN  CHARINDEX('-', ShortCodes.Shortcode) <> 0 THEN SUBSTRING(ShortCodes.Shortcode, 1, CHARINDEX('-', ShortCodes.Shortcode)-1)
							 ELSE ShortCodes.Shortcode END AS ShortcodeNoBreakdown,

						CASE WHEN  CHARINDEX('-', ShortCodes.Shortcode) <> 0 THEN SUBSTRING(ShortCodes.Shortcode, CHARINDEX('-', ShortCodes.Shortcode)+1, LEN(ShortCodes.Shortcode))
							ELSE 0 END AS BreakdownNumber,

						cast(SCOAIDs.SCOAID as uniqueidentifier) as SCOAID,
						SCOATable.ShortCode as ShortCodeSCOA,
						cast(SCOATable.SCOAID as uniqueidentifier) as SCOAIDSCOA,
						SCOATable.BreakDownAllowed 
						FROM 
						(SELECT 
								ID,
								SCOAVersion,
							    Shortcode = SegmentsInUse,
								CASE WHEN SegmentIDs = 'SegmentModel0Code' THEN 0
									 WHEN SegmentIDs = 'SegmentModel1Code' THEN 1
									 WHEN SegmentIDs = 'SegmentModel2Code' THEN 2
									 WHEN SegmentIDs = 'SegmentModel3Code' THEN 3
									 WHEN SegmentIDs = 'SegmentModel4Code' THEN 4
									 WHEN SegmentIDs = 'SegmentModel5Code' THEN 5 END AS SegmentNumber
					
								 FROM (
									SELECT 
										CV.ID,
										CV.SCOAVersion,
										CV.SegmentModel0Code,
										CV.SegmentModel1Code,
										CV.SegmentModel2Code,
										CV.SegmentModel3Code,
										CV.SegmentModel4Code,
										CV.SegmentModel5Code
									--Current version:
									FROM _as_DORDERA_AccountExtensionAllVersions CV
									WHERE CV.SCOAVersion =@internalVersionNumber
									) p UNPIVOT (SegmentsInUse FOR SegmentIDs IN  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code))AS unpvt
						)ShortCodes
					LEFT JOIN 				
						(SELECT 
								ID,
								SCOAVersion,
								SCOAID,
								CASE WHEN SCOAIDS = 'SegmentModel0Guid' THEN 0
									 WHEN SCOAIDS = 'SegmentModel1Guid' THEN 1
									 WHEN SCOAIDS = 'SegmentModel2Guid' THEN 2
									 WHEN SCOAIDS = 'SegmentModel3Guid' THEN 3
									 WHEN SCOAIDS = 'SegmentModel4Guid' THEN 4
									 WHEN SCOAIDS = 'SegmentModel5Guid' THEN 5 END AS SegmentNumber
								 FROM (
								SELECT 
									CV.ID,
									CV.SCOAVersion,					
									LEFT(CV.SegmentModel0Guid,36) as SegmentModel0Guid,
									LEFT(CV.SegmentModel1Guid,36) as SegmentModel1Guid,
									LEFT(CV.SegmentModel2Guid,36) as SegmentModel2Guid,
									LEFT(CV.SegmentModel3Guid,36) as SegmentModel3Guid,
									LEFT(CV.SegmentModel4Guid,36) as SegmentModel4Guid,
									LEFT(CV.SegmentModel5Guid,36) as SegmentModel5Guid
								--Current version:
								FROM _as_DORDERA_AccountExtensionAllVersions CV
								WHERE CV.SCOAVersion = @internalVersionNumber
								) p
								UNPIVOT (SCOAID FOR SCOAIDS IN  (SegmentModel0Guid, SegmentModel1Guid, SegmentModel2Guid, SegmentModel3Guid, SegmentModel4Guid,SegmentModel5Guid) )AS unpvt2
							)SCOAIDs on		SCOAIDS.ID =ShortCodes.ID
										AND SCOAIDS.SCOAVersion = ShortCodes.SCOAVersion
										AND SCOAIDS.SegmentNumber = ShortCodes.SegmentNumber
							LEFT JOIN SCOA.[dbo].[ActiveSCOAVersion] SCOATable on cast(SCOAIDs.SCOAID as uniqueidentifier)  = SCOATable.SCOAID)ShortCodeCheck
						WHERE	
								COALESCE(ShortCodeCheck.BreakdownNumber,0) <> 0				--Check the breakdown segments.
						AND		COALESCE(ShortCodeCheck.BreakDownAllowed,'')  <> 'Required'	)
				
					
					IF COALESCE(@BreakdownsSCOAInline,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The breakdowns in the allversion table is inline with the expected breakdown from SCOA version ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @BreakdownsSCOAInline) + ' breakdowns which were not expected for scoa version  '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@BreakdownsSCOAInline,@Message)
					END

					--6
					--Check if the Allversion Sage is inline with allversion DORDERA
					--Make sure that the accounts are pushed into Sage from the DORDERA
					--Otherwise we might not be able to find them...
					DECLARE @ALLversionsSageVsDORDERA as int
					SELECT @ALLversionsSageVsDORDERA = (
					Select COUNT(*) from  _as_DORDERA_AccountExtensionAllVersions DORDERA
						LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID =  DORDERA.AccountExtensionId 
						LEFT JOIN _as_DORDERA_AccountsAllVersions Sage on Sage.AccountLink = AE.accountid  AND Sage.SCOAVersion = @internalVersionNumber
						WHERE DORDERA.SCOAVersion =  @internalVersionNumber
						AND AE.Status NOT IN (2,5) --Exclude the accounts that are not yet pushed
						AND Sage.Master_Sub_Account  <> COALESCE(DORDERA.Name,''))

					IF COALESCE(@ALLversionsSageVsDORDERA,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The sage allversions is inline wiht the allversion DORDERA for version  ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @ALLversionsSageVsDORDERA) + ' DORDERA allversion which are not inline with the Sage allversions   '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@ALLversionsSageVsDORDERA,@Message)
					END



					--7
					--Check if the Allversion Sage is inline with allversion sage
					--Make sure that the accounts are pushed into Sage from the DORDERA
					--Otherwise we might not be able to find them...
					--based on segments
					DECLARE @ALLversionsSageVsDORDERASegments as int
					SELECT @ALLversionsSageVsDORDERASegments = COALESCE((
					Select COUNT(*) from  _as_DORDERA_AccountExtensionAllVersions DORDERA
						LEFT JOIN _as_DORDERA_AccountExtension AE on AE.ID =  DORDERA.AccountExtensionId 
						LEFT JOIN _as_DORDERA_AccountsAllVersions Sage on Sage.AccountLink = AE.accountid  AND Sage.SCOAVersion = @internalVersionNumber
						WHERE DORDERA.SCOAVersion = @internalVersionNumber
						AND AE.Status NOT IN (2,5)  -- Not pushed
						AND (COALESCE(Sage.cGLSegment0Code,'') <>  COALESCE(DORDERA.SegmentModel0Code,'')
								OR
							 COALESCE(Sage.cGLSegment1Code,'') <>  COALESCE(DORDERA.SegmentModel1Code,'')
							 	OR
							 COALESCE(Sage.cGLSegment2Code,'') <>  COALESCE(DORDERA.SegmentModel2Code,'')
							 	OR
							 COALESCE(Sage.cGLSegment3Code,'') <> COALESCE( DORDERA.SegmentModel3Code,'')
							 	OR
							 COALESCE(Sage.cGLSegment4Code,'') <> COALESCE( DORDERA.SegmentModel4Code,'')
							 	OR
							 COALESCE(Sage.cGLSegment5Code,'') <>  COALESCE(DORDERA.SegmentModel5Code,'')
							 	OR
							 COALESCE(Sage.cGLSegment6Code,'') <> COALESCE( DORDERA.SegmentModel6Code,'')
							)					
						),0)

					IF COALESCE(@ALLversionsSageVsDORDERASegments,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The sage allversions is inline with the allversion DORDERA based on segments for version ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @ALLversionsSageVsDORDERASegments) + ' DORDERA allversion which are not inline with the Sage allversions  based on segments for version '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@ALLversionsSageVsDORDERASegments,@Message)
					END


					--13
					--Check if all segments can be found on GUID iD
					DECLARE @SegmentSCOAVersion int
					SELECT @SegmentSCOAVersion = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE S.SCOAVersion = @internalVersionNumber
											AND Scoa.SCOAId is NULL
											AND SegmentNumber < 6),0)	
		
					IF COALESCE(@SegmentSCOAVersion,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The DORDERA Segments are inline with their SCOA table  ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentSCOAVersion) + ' DORDERA Segments which are not in line with their scoa '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentSCOAVersion,@Message)
					END
		
					

					--14
					--Check if the DORDERA segments are broken down accordingly to their matching SCOA version
					DECLARE @SegmentDORDERABrokendownCorrectly int
											SELECT @SegmentDORDERABrokendownCorrectly = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE S.SCOAVersion = @internalVersionNumber
											AND Scoa.BreakDownAllowed = 'Required'
											AND CHARINDEX ('-',S.Code,1)  =0),0)

					IF COALESCE(@SegmentDORDERABrokendownCorrectly,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The DORDERA segments are broken down accordingly to SCOA ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentDORDERABrokendownCorrectly) + ' DORDERA segments which are not broken down correctly  '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentDORDERABrokendownCorrectly,@Message)
					END

				--15
				-- Check if the DORDERA segment breakdown have matching GUIDS and Shortcodes
				DECLARE @SegmentBreakdownCodeGUID int
				SELECT @SegmentBreakdownCodeGUID = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE S.SCOAVersion = @internalVersionNumber
											AND S.SegmentNumber <>  6
											AND
												(SELECT CASE WHEN S.InternalBreakDownNumber = 0 THEN
														S.Code
													ELSE 
														LEFT(S.Code,CASE WHEN CHARINDEX ('-',S.Code,1)-1 = -1 THEN 1 ELSE CHARINDEX ('-',S.Code,1)-1 END  )
													END) <> COALESCE(Scoa.shortcode,'') ),0)	

				IF COALESCE(@SegmentBreakdownCodeGUID,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The DORDERA segments which are brokendown have matching Guids with Shortcodes  ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentBreakdownCodeGUID) + ' DORDERA segments which have different shortcodes and guids (breakdowns)  '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentBreakdownCodeGUID,@Message)
					END

			--16
			--Check if the breakdown number is correct for the DORDERA segments
			DECLARE @SegmentinternalbreakdownAllVersions int
			SELECT @SegmentinternalbreakdownAllVersions = COALESCE((SELECT Count(*) FROM (SELECT * from _as_DORDERA_SegmentModel where segmentnumber <> 6 AND SCOAVersion = @internalVersionNumber)	S
											LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
											WHERE S.SCOAVersion = @internalVersionNumber
											AND 
											   (COALESCE(Scoa.BreakDownAllowed,'') = 'Required' and S.InternalBreakDownNumber = 0)
											OR (COALESCE(Scoa.BreakDownAllowed,'') = 'No' AND (CHARINDEX ('-',S.Code,1) <>0  OR S.InternalBreakDownNumber <> 0))
											OR (S.InternalBreakDownNumber <> RIGHT(S.Code, Len(S.Code) - CASE WHEN CHARINDEX ('-',S.Code,1) = 0 THEN Len(S.Code) ELSE CHARINDEX ('-',S.Code,1) END))  ),0)	
		
			IF COALESCE(@SegmentinternalbreakdownAllVersions,0) = 0 
					BEGIN
						SELECT @Message = 'Complete: The DORDERA segment breakdown number are correct for   ' + @ScoaTableName
						PRINT  @Message
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
					END
					ELSE
					BEGIN
						SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentinternalbreakdownAllVersions) + ' breakdowns in the segments which are not expected in version  '+ @ScoaTableName
						PRINT  @Message	
						INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentinternalbreakdownAllVersions,@Message)
					END
			

			--21
			--Check if the DORDERA segments all version can be join on GUID and shortcode is matching
			DECLARE @SegmentCheckifInLineDORDERAScoa int
			SELECT @SegmentCheckifInLineDORDERAScoa = COALESCE((SELECT 
				COUNT(*)
			  FROM  _as_DORDERA_SegmentModelAllVersions  SegmentAllVersion
			LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa on scoa.SCOAID = SegmentAllVersion.NodeGUID
			WHERE SegmentAllVersion.SCOAVersion =@internalVersionNumber 
			AND (Scoa.SCOAID is null
			OR	  COALESCE(Scoa.shortcode,'') <> CASE WHEN CHARINDEX ('-',SegmentAllVersion.code) <> 0 THEN LEFT(SegmentAllVersion.code,CHARINDEX ('-',SegmentAllVersion.code)-1)	 else SegmentAllVersion.code end ))
			,0)
			IF COALESCE(@SegmentCheckifInLineDORDERAScoa,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: The DORDERA segment is correct for   ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentCheckifInLineDORDERAScoa) + ' Segments in the DORDERA segments which are not correct  '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentCheckifInLineDORDERAScoa,@Message)
				END
	

		--22
		--Check if the Segments selected in the scoaversion are posting level or Breakdown
			DECLARE @CheckIfSegmentsArepostingLevel int
			SELECT @CheckIfSegmentsArepostingLevel = (SELECT COUNT(*) FROM (
				SELECT 
					CV.ID,
					CV.SCOAVersion,
					CV.SegmentModel0Code,
					CV.SegmentModel1Code,
					CV.SegmentModel2Code,
					CV.SegmentModel3Code,
					CV.SegmentModel4Code,
					CV.SegmentModel5Code
				--Current version:
				FROM _as_DORDERA_AccountExtensionAllVersions CV
				WHERE CV.SCOAVersion = @internalVersionNumber
				) Segments UNPIVOT (SegmentCode FOR SegmentCodes IN  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code))AS Shortcodes
				
			LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa on scoa.Shortcode = CASE WHEN CHARINDEX ('-',Shortcodes.SegmentCode) <> 0 THEN LEFT(Shortcodes.SegmentCode,CHARINDEX ('-',Shortcodes.SegmentCode)-1)	 else Shortcodes.SegmentCode END
			WHERE 
				COALESCE(SCOA.shortcode,'')  <> CASE WHEN CHARINDEX ('-',Shortcodes.SegmentCode) <> 0 THEN LEFT(Shortcodes.SegmentCode,CHARINDEX ('-',Shortcodes.SegmentCode)-1)	 else Shortcodes.SegmentCode End
			    OR	(CHARINDEX ('-',Shortcodes.SegmentCode) <> 0 AND SCOA.BreakDownAllowed <> 'Required'))
			
			IF COALESCE(@CheckIfSegmentsArepostingLevel,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: Segments are postinglevel for scoa level   ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckIfSegmentsArepostingLevel) + ' segments which are not postinglevel for version  '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@CheckIfSegmentsArepostingLevel,@Message)
				END

			
				--20
		-- Check if the MBPM segments are broken down accordingly to their matching SCOA
		DECLARE @SegmentDORDERANotBrokenDown int
		SELECT @SegmentDORDERANotBrokenDown = COALESCE((SELECT Count(*) FROM _as_DORDERA_SegmentModel	S
									LEFT JOIN [SCOA].[dbo].[ActiveSCOAVersion] Scoa	on S.NodeGuid = Scoa.SCOAId
									WHERE S.SCOAVersion = @internalVersionNumber
									AND  COALESCE(SCOA.breakdownAllowed,'') = 'Required'
									AND CHARINDEX ('-',s.code) =0
										),0)	
		
																
		IF COALESCE(@SegmentDORDERANotBrokenDown,0) = 0 
			BEGIN
				SELECT @Message = 'Complete: All DORDERA are broken down correctly based on linked scoa  ' + @ScoaTableName
				PRINT  @Message
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
			END
			ELSE
			BEGIN
				SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentDORDERANotBrokenDown) + ' Segments which are not broken down correctly based on version '+ @ScoaTableName
				PRINT  @Message	
				INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentDORDERANotBrokenDown,@Message)
			END	
		

		--29
		-- Check if the All version accounts segments can be found in the segment all versions
			DECLARE @CheckIfallSegmentsCanBeFound int
			SELECT @CheckIfallSegmentsCanBeFound = (SELECT COUNT(*) FROM (
				SELECT 
					CV.ID,
					CV.SCOAVersion,
					CV.SegmentModel0Code,
					CV.SegmentModel1Code,
					CV.SegmentModel2Code,
					CV.SegmentModel3Code,
					CV.SegmentModel4Code,
					CV.SegmentModel5Code
				--Current version:
				FROM _as_DORDERA_AccountExtensionAllVersions CV
				WHERE CV.SCOAVersion = @internalVersionNumber
				) Segments UNPIVOT (SegmentCode FOR SegmentCodes IN  (SegmentModel0Code, SegmentModel1Code, SegmentModel2Code, SegmentModel3Code, SegmentModel4Code,SegmentModel5Code))AS Shortcodes
				
			LEFT JOIN _as_DORDERA_SegmentModelAllVersions SMAV on SMAV.Code = Shortcodes.SegmentCode and SMAV.SCOAVersion =	@internalVersionNumber
			WHERE SMAV.code is null)
			
			IF COALESCE(@CheckIfallSegmentsCanBeFound,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: All segments from the allversion DORDERA accounts can be found in allversion DORDERA segments  ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckIfallSegmentsCanBeFound) + ' allversion accounts for which the segment cannot be found in the all version segments '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@CheckIfallSegmentsCanBeFound,@Message)
				END
			

			--30
			-- Check if the DORDERA segments can be found in the all version segments.
			DECLARE @SegmentCheckAllversions int
			SELECT @SegmentCheckAllversions = COALESCE((SELECT COUNT(*) from _as_DORDERA_segmentModel SM
			LEFT JOIN _as_DORDERA_SegmentModelAllVersions SMAV on SMAV.Code = SM.Code 
			WHERE SM.SCOAVersion = @internalVersionNumber
			AND SM.SegmentNumber <>6
			AND SMAV.ID  is null),0)

			IF COALESCE(@SegmentCheckAllversions,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: All DORDERA segments can be found in the all version table  ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentCheckAllversions) + ' DORDERA segments, which cannot be found in the allversion table.'+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SegmentCheckAllversions,@Message)
				END
			
		

				--31
		-- Check if we have missing AccountAllversion accounts:

			DECLARE @CheckForMissingAccountAllVersions int
			SELECT  @CheckForMissingAccountAllVersions = (
				SELECT  COUNT(*) from _as_DORDERA_AccountExtensionAllVersions EAV
			LEFT JOIN _as_DORDERA_AccountExtension AE On AE.ID = EAV.AccountExtensionId
			LEFT JOIN _as_DORDERA_AccountsAllVersions AV on Av.AccountLink = AE.AccountId and AV.SCOAVersion = EAV.SCOAVersion
				WHERE EAV.SCOAVersion  = @internalVersionNumber
				AND AE.Status <> 2								--Not pushed
				AND AV.ID is NULL) 

			IF COALESCE(@CheckForMissingAccountAllVersions,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: All ExtensionAllVersions are also present in the Accounts AllVersion  ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckForMissingAccountAllVersions) + ' AccountExtensionAllversion with missing corresponding AccountsAllVersions '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@CheckForMissingAccountAllVersions,@Message)
				END
			
		-- 31
		-- Check if we have missing AccountAllversion accounts:

			DECLARE @CheckForAllVersionsWithZeroAccountlink as int
			SELECT  @CheckForAllVersionsWithZeroAccountlink = (
				SELECT  COUNT(*) from  _as_DORDERA_AccountsAllVersions AV where AV.Scoaversion = @internalVersionNumber and AccountLink NOT in (SELECT Accountlink from accounts)) 

			IF COALESCE(@CheckForAllVersionsWithZeroAccountlink,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: All AccountsAllversion have a linked Accountlink  ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckForAllVersionsWithZeroAccountlink) + ' AccountsAllVersions where the accountlink cannot be found in the accounts table '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@CheckForAllVersionsWithZeroAccountlink,@Message)
				END
			
			-- 32
		-- Check if we have missing AccountExtensionAllversion accounts:

			DECLARE @CheckForAllVersionsWithZeroAccountlinkAEV as int
			SELECT  @CheckForAllVersionsWithZeroAccountlinkAEV = (
				SELECT  COUNT(*) from  _as_DORDERA_AccountExtensionAllVersions AV where AV.Scoaversion = @internalVersionNumber and AccountExtensionID NOT in (SELECT id from _as_DORDERA_AccountExtension)) 

			IF COALESCE(@CheckForAllVersionsWithZeroAccountlinkAEV,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: All AccountExtensionAllVersions have a linked ID to AccountExtension ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Extension Accounts','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckForAllVersionsWithZeroAccountlinkAEV) + ' AccountExtensionAllVersions where the ID cannot be found in the Extension table '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Extension Accounts','Failed',@CheckForAllVersionsWithZeroAccountlinkAEV,@Message)
				END
		
		-- 32
		-- Check if we have missing AccountExtensionAllversion accounts:

			DECLARE @CheckIfSegmentAllVerionsIsINLINCE as int
			SELECT  @CheckIfSegmentAllVerionsIsINLINCE = (
				
				SELECT COUNT(*) from _as_DORDERA_SegmentModelAllVersions SMV
				LEFT JOIN SCOA.DBO.ActiveSCOAVersion A ON SMV.NodeGuid = A.SCOAId
					WHERE SMV.ScoaVersion = @internalVersionNumber AND
					(
								COALESCE(SMV.SCOAFile			   ,'')  <> COALESCE(A.SCOAFile				 ,'X')
						OR		COALESCE(SMV.AccountNumber		   ,'')	 <> COALESCE(A.AccountNumber		 ,'X')
						OR		COALESCE(SMV.AccountNumberPrefix   ,'')	 <> COALESCE(A.AccountNumberPrefix	 ,'X')
						OR		COALESCE(SMV.ShortCode			   ,'')	 <> COALESCE(A.ShortCode			 ,'X')
						OR		COALESCE(SMV.SCOAAccount		   ,'')	 <> COALESCE(A.SCOAAccount			 ,'X')
						OR		COALESCE(SMV.ShortDesc0			   ,'')	 <> COALESCE(A.ShortDesc0			 ,'X')
						OR		COALESCE(SMV.ShortDesc1			   ,'')	 <> COALESCE(A.ShortDesc1			 ,'X')
						OR		COALESCE(SMV.ShortDesc2			   ,'')	 <> COALESCE(A.ShortDesc2			 ,'X')
						OR		COALESCE(SMV.ShortDesc3			   ,'')	 <> COALESCE(A.ShortDesc3			 ,'X')
						OR		COALESCE(SMV.ShortDesc4			   ,'')	 <> COALESCE(A.ShortDesc4			 ,'X')
						OR		COALESCE(SMV.ShortDescription	   ,'')	 <> COALESCE(A.ShortDescription		 ,'X'))
					)
					


			IF COALESCE(@CheckIfSegmentAllVerionsIsINLINCE,0) = 0 
				BEGIN
					SELECT @Message = 'Complete: All SegmentModelAllversions extra columns Are inline with the scoa ' + @ScoaTableName
					PRINT  @Message
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions SegmentModel','Success',0,@Message)		
				END
				ELSE
				BEGIN
					SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckIfSegmentAllVerionsIsINLINCE) + ' SegmentModelAllversions extra columns that are not inline with the scoa '+ @ScoaTableName
					PRINT  @Message	
					INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions SegmentModel','Failed',@CheckIfSegmentAllVerionsIsINLINCE,@Message)
				END


 		FETCH NEXT FROM AccountWizardGandalf INTO @internalVersionNumber,@ScoaTableName
 		END 
 		CLOSE AccountWizardGandalf
 		DEALLOCATE AccountWizardGandalf


		--8
		--There should be no lower versions active than the current Scoa version:
		DECLARE @NoLowerAccounts INT
		DECLARE @CurrentSCOAVersion int; Select @CurrentSCOAVersion = (Select value from _as_DORDERA_MunicipalSettings where Name = 'CurrentSCOAVersionId')
		SELECT @NoLowerAccounts  = 	COALESCE((SELECT COUNT(*) from _as_DORDERA_AccountExtension where SCOAVersion < @CurrentSCOAVersion),0)
			

		
		IF COALESCE(@NoLowerAccounts,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: There are no lower version accounts Active in the MPMB Table'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @NoLowerAccounts) + ' accounts DORDERA with a lower version active than the current SCOA version'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@NoLowerAccounts,@Message)
		END


		--17
		--There should be no lower versions active than the current Scoa version Sage:
		DECLARE @NoLowerAccountsSage INT
		SELECT @NoLowerAccountsSage  = 	COALESCE((SELECT COUNT(*) from Accounts where uiSCOAVersion < @CurrentSCOAVersion),0)
			

		
		IF COALESCE(@NoLowerAccountsSage,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: There are no lower version accounts Sage Active in the Table'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @NoLowerAccountsSage) + ' sage accounts with a lower version active than the current SCOA version'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@NoLowerAccountsSage,@Message)
		END

		--18
		--There should be no lower versions active than the current Scoa version Sage:
		DECLARE @NoLowerDORDERASegment INT
		SELECT @NoLowerDORDERASegment  = 	COALESCE((SELECT COUNT(*) from _as_DORDERA_SegmentModel where SCOAVersion < @CurrentSCOAVersion AND segmentnumber <> 6 ),0)
			

		IF COALESCE(@NoLowerDORDERASegment,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: There are no lower version DORDERA segments Active in the Table'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @NoLowerDORDERASegment) + ' DORDERA Segments with a lower version active than the current SCOA version'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@NoLowerDORDERASegment,@Message)
		END


		--19
		--There should be no lower versions active than the current Scoa version Sage segment:
		DECLARE @NoLowerSegment INT
		SELECT @NoLowerSegment  = 	COALESCE((SELECT COUNT(*) from _etblGLSegment where uiSCOAVersion < @CurrentSCOAVersion and iSegmentno <> 6),0)

		IF COALESCE(@NoLowerSegment,0) = 0		
		BEGIN
			SELECT @Message = 'Complete: There are no lower version Sage segments Active in the Table'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @NoLowerSegment) + ' Sage Segments with a lower version active than the current SCOA version'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@NoLowerSegment,@Message)


		END


	
		-----------------------------------------------------------------------------
		---------------------------End of AllVersion validation----------------------
		-----------------------------------------------------------------------------


		-----------------------------------------------------------------------------
		---------------------------BEGIN of Current active version validation--------
		-----------------------------------------------------------------------------

		
		--10
		--Check if all the segments are inline with the current scoa version DORDERA
		DECLARE @IsDORDERASegmentInline INT
		SELECT @IsDORDERASegmentInline =
			COALESCE((Select COUNT(*) from _as_DORDERA_SegmentModel SM
			LEFT JOIN _as_DORDERA_SegmentModelAllVersions SMAll on SMAll.code =  SM.Code And SM.SCOAVersion = SMAll.SCOAVersion
			WHERE	SM.segmentnumber <> 6
			AND (SM.NodeGuid <>  COALESCE(SMAll.NodeGuid,'00000000-0000-0000-0000-000000000000') OR	Sm.Code <> COALESCE(SMAll.Code,''))),0)
		
		IF COALESCE(@IsDORDERASegmentInline,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: The current DORDERA segments are in line with the current allversion table'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @IsDORDERASegmentInline) + ' DORDERA segment which are not inline with the current scoa version'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@IsDORDERASegmentInline,@Message)
		END

		--11
		--Check if all the DORDERA account extension is inline with the all version of DORDERAAllversionAccountextension based on shortcode
		DECLARE @IsDORDERAAccountExtensionInline INT
		SELECT @IsDORDERAAccountExtensionInline =
			COALESCE((Select COUNT(*) from _as_DORDERA_AccountExtension AE
			LEFT JOIN _as_DORDERA_SegmentModel SM0 on SM0.ID = AE.SegmentModel0Id
			LEFT JOIN _as_DORDERA_SegmentModel SM1 on SM1.ID = AE.SegmentModel1Id
			LEFT JOIN _as_DORDERA_SegmentModel SM2 on SM2.ID = AE.SegmentModel2Id
			LEFT JOIN _as_DORDERA_SegmentModel SM3 on SM3.ID = AE.SegmentModel3Id
			LEFT JOIN _as_DORDERA_SegmentModel SM4 on SM4.ID = AE.SegmentModel4Id
			LEFT JOIN _as_DORDERA_SegmentModel SM5 on SM5.ID = AE.SegmentModel5Id
			LEFT JOIN _as_DORDERA_SegmentModel SM6 on SM6.ID = AE.SegmentModel6Id
			LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEAll on AEAll.AccountExtensionId =  AE.ID And AE.SCOAVersion = AEAll.SCOAVersion
			WHERE	AE.Name <>  COALESCE(AEAll.Name				,'')
				OR	COALESCE(SM0.Code,'') <> COALESCE(AEAll.SegmentModel0Code,'')
				OR	COALESCE(SM1.Code,'') <> COALESCE(AEAll.SegmentModel1Code,'')
				OR	COALESCE(SM2.Code,'') <> COALESCE(AEAll.SegmentModel2Code,'')
				OR	COALESCE(SM3.Code,'') <> COALESCE(AEAll.SegmentModel3Code,'')
				OR	COALESCE(SM4.Code,'') <> COALESCE(AEAll.SegmentModel4Code,'')
				OR	COALESCE(SM5.Code,'') <> COALESCE(AEAll.SegmentModel5Code,'')
				OR	COALESCE(SM6.Code,'') <> COALESCE(AEAll.SegmentModel6Code,'')),0)


		IF COALESCE(@IsDORDERAAccountExtensionInline,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: The current DORDERA Accountextensions are in line with the AllversionAccountExtensions based on Shortcode'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @IsDORDERAAccountExtensionInline) + ' DORDERA accounts which are not inline with the Allversion DORDERA accountextensions based on guid '
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@IsDORDERAAccountExtensionInline,@Message)
		END


		--12
		--Check if all the DORDERA account extension is inline with the all version of DORDERAAllversionAccountextension based on GUID
		DECLARE @IsDORDERAAccountExtensionInlineGUID INT
		SELECT @IsDORDERAAccountExtensionInlineGUID =
			COALESCE((Select COUNT(*) from _as_DORDERA_AccountExtension AE
			LEFT JOIN _as_DORDERA_SegmentModel SM0 on SM0.ID = AE.SegmentModel0Id
			LEFT JOIN _as_DORDERA_SegmentModel SM1 on SM1.ID = AE.SegmentModel1Id
			LEFT JOIN _as_DORDERA_SegmentModel SM2 on SM2.ID = AE.SegmentModel2Id
			LEFT JOIN _as_DORDERA_SegmentModel SM3 on SM3.ID = AE.SegmentModel3Id
			LEFT JOIN _as_DORDERA_SegmentModel SM4 on SM4.ID = AE.SegmentModel4Id
			LEFT JOIN _as_DORDERA_SegmentModel SM5 on SM5.ID = AE.SegmentModel5Id
			LEFT JOIN _as_DORDERA_SegmentModel SM6 on SM6.ID = AE.SegmentModel6Id
			LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AEAll on AEAll.AccountExtensionId =  AE.ID And AE.SCOAVersion = AEAll.SCOAVersion
			WHERE	AE.Name <>  AEAll.Name
				OR	COALESCE(SM0.NodeGuid,'00000000-0000-0000-0000-000000000000') <> LEFT(COALESCE(AEAll.SegmentModel0Guid,'00000000-0000-0000-0000-000000000000'),36)
				OR	COALESCE(SM1.NodeGuid,'00000000-0000-0000-0000-000000000000') <> LEFT(COALESCE(AEAll.SegmentModel1Guid,'00000000-0000-0000-0000-000000000000'),36)
				OR	COALESCE(SM2.NodeGuid,'00000000-0000-0000-0000-000000000000') <> LEFT(COALESCE(AEAll.SegmentModel2Guid,'00000000-0000-0000-0000-000000000000'),36)
				OR	COALESCE(SM3.NodeGuid,'00000000-0000-0000-0000-000000000000') <> LEFT(COALESCE(AEAll.SegmentModel3Guid,'00000000-0000-0000-0000-000000000000'),36)
				OR	COALESCE(SM4.NodeGuid,'00000000-0000-0000-0000-000000000000') <> LEFT(COALESCE(AEAll.SegmentModel4Guid,'00000000-0000-0000-0000-000000000000'),36)
				OR	COALESCE(SM5.NodeGuid,'00000000-0000-0000-0000-000000000000') <> LEFT(COALESCE(AEAll.SegmentModel5Guid,'00000000-0000-0000-0000-000000000000'),36)),0)


		IF COALESCE(@IsDORDERAAccountExtensionInlineGUID,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: The current DORDERA Accountextensions are in line with the AllversionAccountExtensions  based on GUID'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @IsDORDERAAccountExtensionInlineGUID) + ' DORDERA accounts which are not inline with the Allversion DORDERA accountextensions  based on GUID'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@IsDORDERAAccountExtensionInlineGUID,@Message)
		END


		--23
		--Check if current Sage accounts are set active in both live as allversions
		

		DECLARE @ActiveCheckSageAccount INT
		SELECT @ActiveCheckSageAccount =
		COALESCE((SELECT COUNT(*) FROM accounts A
		LEFT JOIN _as_DORDERA_accountsAllversions AV on A.Accountlink = AV.accountlink AND A.uiSCOAVersion = AV.scoaVersion
		WHERE AV.active <> 1 ),0)+
		COALESCE((SELECT COUNT(*) from _as_DORDERA_accountsAllversions AV
		LEFT JOIN Accounts A on AV.accountlink = A.Accountlink AND A.uiSCOAVersion = AV.scoaVersion
		WHERE A.Accountlink is not null and  AV.active  = 0) ,0)


		IF COALESCE(@ActiveCheckSageAccount,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: Active flags are set correctly for Sage allversions'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @ActiveCheckSageAccount) + ' Sage accounts for with the active flag is not set correctly in the allversions'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@ActiveCheckSageAccount,@Message)
		END

		--24
		--Check if current DORDERA accounts are set active in both live as allversions
		
		DECLARE @ActiveCheckDORDERAAccount INT
		SELECT @ActiveCheckDORDERAAccount =
		COALESCE((SELECT COUNT(*) FROM _as_DORDERA_AccountExtension A
		LEFT JOIN _as_DORDERA_AccountExtensionAllVersions AV on A.ID = AV.AccountExtensionID AND A.Scoaversion = AV.scoaVersion
		WHERE AV.active <> 1 ),0)+
		COALESCE((SELECT COUNT(*) from _as_DORDERA_AccountExtensionAllVersions AV
		LEFT JOIN _as_DORDERA_AccountExtension A on AV.AccountExtensionID = A.ID AND A.Scoaversion = AV.scoaVersion
		WHERE A.ID is not null and  AV.active  = 0) ,0)


		IF COALESCE(@ActiveCheckDORDERAAccount,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: Active flags are set correctly for DORDERA accounts allversions'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @ActiveCheckDORDERAAccount) + ' DORDERA accounts for with the active flag is not set correctly in the allversions'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@ActiveCheckDORDERAAccount,@Message)
		END

		--25
		--Check if current DORDERA segments are set active in both live as allversions
		
		DECLARE @ActiveCheckDORDERASegments INT
		SELECT @ActiveCheckDORDERASegments =
		COALESCE((SELECT COUNT(*) FROM _as_DORDERA_SegmentModel A
		LEFT JOIN _as_DORDERA_SegmentModelAllversions AV on A.code = AV.code AND A.Scoaversion = AV.scoaVersion
		WHERE AV.active <> 1 ),0)+
		COALESCE((SELECT COUNT(*) from _as_DORDERA_SegmentModelAllversions AV
		LEFT JOIN _as_DORDERA_SegmentModel A on AV.code = A.code AND A.Scoaversion = AV.scoaVersion
		WHERE A.ID is not null and  AV.active  = 0) ,0)
			

		IF COALESCE(@ActiveCheckDORDERASegments,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: Active flags are set correctly for DORDERA segments allversions'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @ActiveCheckDORDERASegments) + ' DORDERA segments for with the active flag is not set correctly in the allversions'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@ActiveCheckDORDERASegments,@Message)
		END


		--26
		--Check if DORDERA accounts are unique on Name, Codes and GUIDS (Group by SCOAVersion)

		DECLARE @UniqueAllVersionDORDERAAccount INT
		SELECT  @UniqueAllVersionDORDERAAccount=
		COALESCE((			
			SELECT SUM(NR) from  (
				SELECT COUNT(*) as NR
				from _as_DORDERA_AccountExtensionAllversions
				GROUP BY Name,SCOAVersion
				HAVING Count(*) >1)A),0)+
		
		COALESCE((
			SELECT SUM(NR) from  (
			SELECT COUNT(*) as NR
			from _as_DORDERA_AccountExtensionAllversions
			GROUP BY SegmentModel0Code,SegmentModel1Code,SegmentModel2Code,SegmentModel3Code,SegmentModel4Code,SegmentModel5Code,SegmentModel6Code,SCOAVersion
			HAVING Count(*) >1)A),0)+
		
		COALESCE((
			SELECT SUM(NR) from  (
			SELECT COUNT(*) as NR
			from _as_DORDERA_AccountExtensionAllversions
			GROUP BY SegmentModel0Guid,SegmentModel1Guid,SegmentModel2Guid,SegmentModel3Guid,SegmentModel4Guid,SegmentModel5Guid,SegmentModel6Code,SCOAVersion
			HAVING Count(*) >1)A),0)

		PRINT COALESCE(@UniqueAllVersionDORDERAAccount,0)


		IF  COALESCE(@UniqueAllVersionDORDERAAccount,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All DORDERA AccountExtension allversion are unique'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @UniqueAllVersionDORDERAAccount) + ' DORDERA Allversion accounts which are not unique'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@UniqueAllVersionDORDERAAccount,@Message)
		END

		--26
		--Check if DORDERA segments are unique on Name, Codes and GUIDS (Group by SCOAVersion)

		DECLARE @UniqueAllVersionDORDERASegment INT
		SELECT  @UniqueAllVersionDORDERASegment=
		COALESCE((SELECT SUM(NR) from (SELECT COUNT(*) as NR
			from _as_DORDERA_SegmentModelAllversions
			GROUP BY Code,SCOAVersion
			HAVING Count(*) >1)A),0)+
		
		COALESCE((SELECT SUM(NR) from (SELECT COUNT(*) as NR
			from _as_DORDERA_SegmentModelAllversions
			GROUP BY NodeGUID, InternalBreakDownNumber, SCOAVersion
			HAVING Count(*) >1)A),0)
		
		IF  COALESCE(@UniqueAllVersionDORDERASegment,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All DORDERA Segments allversion are unique'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @UniqueAllVersionDORDERASegment) + ' DORDERA Allversion segments which are not unique'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@UniqueAllVersionDORDERASegment,@Message)
		END

		
		--31
		--Check if there are DORDERA Accounts without a scoaversion.

		DECLARE @DORDERAAccountNoVersion INT
		SELECT  @DORDERAAccountNoVersion=
		COALESCE((Select COUNT(*) from  _as_DORDERA_AccountExtension where COALESCE(SCOAVersion,0) = 0),0)
				
		IF  COALESCE(@DORDERAAccountNoVersion,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All DORDERA accounts are linked to a SCOA version'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @DORDERAAccountNoVersion) + ' DORDERA accounts which are not linked to a SCOAversion'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@DORDERAAccountNoVersion,@Message)
		END

		--32
		-- Check if there are DORDERA segments without a scoaVersion.

		DECLARE @DORDERASegmentNoScoa INT
		SELECT  @DORDERASegmentNoScoa=
		COALESCE((Select COUNT(*) from  _as_DORDERA_SegmentModel where COALESCE(SCOAVersion,0) = 0),0)
				
		IF  COALESCE(@DORDERASegmentNoScoa,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All DORDERA Segment are linked to a SCOA version'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @DORDERASegmentNoScoa) + ' DORDERA segment which are not linked to a SCOAversion'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@DORDERASegmentNoScoa,@Message)
		END

		--33
		-- Check if there are Sage accountwithout a scoaVersion.

		DECLARE @SageAccountNoScoa INT
		SELECT  @SageAccountNoScoa=
		COALESCE((Select COUNT(*) from  accounts where COALESCE(uiSCOAVersion,0) = 0),0)
				

		IF  COALESCE(@SageAccountNoScoa,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All Sage Accounts are linked to a SCOA version'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SageAccountNoScoa) + ' Sage accounts which are not linked to a SCOAversion'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@SageAccountNoScoa,@Message)
		END

		--34
		-- Check if the Code contains a breakdown expect Guidsbreakdown aswell.

		DECLARE @CheckIfGuidContainsBreakdown INT
		SELECT  @CheckIfGuidContainsBreakdown=
		COALESCE((
			SELECT
				COUNT(*)
			 from _as_DORDERA_AccountExtensionAllVersions
			 WHERE 
				(CHARINDEX('-',segmentModel0Code) <> 0  AND CHARINDEX('-',RIGHT(segmentModel0GUID,5)) =0)
					OR
				(CHARINDEX('-',segmentModel1Code) <> 0  AND CHARINDEX('-',RIGHT(segmentModel1GUID,5)) =0)
					OR
				(CHARINDEX('-',segmentModel2Code) <> 0  AND CHARINDEX('-',RIGHT(segmentModel2GUID,5)) =0)
					OR
				(CHARINDEX('-',segmentModel3Code) <> 0  AND CHARINDEX('-',RIGHT(segmentModel3GUID,5)) =0)
					OR
				(CHARINDEX('-',segmentModel4Code) <> 0  AND CHARINDEX('-',RIGHT(segmentModel4GUID,5)) =0)
					OR
				(CHARINDEX('-',segmentModel5Code) <> 0  AND CHARINDEX('-',RIGHT(segmentModel5GUID,5)) =0)
					OR
				(CHARINDEX('-',RIGHT(segmentModel0GUID,5))<> 0 AND CHARINDEX('-',segmentModel0Code)  =0)
					OR									 
				(CHARINDEX('-',RIGHT(segmentModel1GUID,5))<> 0 AND CHARINDEX('-',segmentModel1Code)  =0)
					OR									  
				(CHARINDEX('-',RIGHT(segmentModel2GUID,5))<> 0 AND CHARINDEX('-',segmentModel2Code)  =0)
					OR									  
				(CHARINDEX('-',RIGHT(segmentModel3GUID,5))<> 0 AND CHARINDEX('-',segmentModel3Code)  =0)
					OR									  
				(CHARINDEX('-',RIGHT(segmentModel4GUID,5))<> 0 AND CHARINDEX('-',segmentModel4Code)  =0)
					OR									  
				(CHARINDEX('-',RIGHT(segmentModel5GUID,5))<> 0 AND CHARINDEX('-',segmentModel5Code)  =0)),0)

		IF  COALESCE(@CheckIfGuidContainsBreakdown,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All breakdown codes has break down GUIDS (and the otherway around)'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @CheckIfGuidContainsBreakdown) + ' Allversion accounts inwhich the code or the guids breakdown are not correct ( char - )'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions Accounts','Failed',@CheckIfGuidContainsBreakdown,@Message)
		END


		DECLARE @SegmentsAllVersionVSAccount INT
		SELECT  @SegmentsAllVersionVSAccount=
		COALESCE((Select COUNT(*) from  _as_DORDERA_AccountExtensionAllVersions
where Name <> 
		SegmentModel0Code +'/'+SegmentModel1Code +'/'+SegmentModel2Code +'/'+SegmentModel3Code +'/'+SegmentModel4Code +'/'+SegmentModel5Code 
		+ CASE WHEN COALESCE(SegmentModel6Code,'') <> '' THEN '/'+ SegmentModel6Code  ELSE '' END),0) 
				

		IF  COALESCE(@SegmentsAllVersionVSAccount,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All segments make up the same Master sub DORDERA all versions'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions DORDERA Accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @SegmentsAllVersionVSAccount) + ' DORDERA all version Accounts in which the segments are not equal to the MSA SCOAversion'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('All versions DORDERA Accounts','Failed',@SegmentsAllVersionVSAccount,@Message)
		END


		---------------

		DECLARE @MsaAccountCheck INT
		SELECT  @MsaAccountCheck=
		COALESCE((
			SELECT 
					COUNT(*)
				FROM Accounts A
				LEFT JOIN _as_DORDERA_accountsAllVersions AV on AV.Accountlink = A.Accountlink and Av.Scoaversion = A.uiScoaversion
					WHERE AV.Master_sub_account <> A. Master_sub_account
		),0) 
				

		IF  COALESCE(@MsaAccountCheck,0) = 0 
		BEGIN
			SELECT @Message = 'Complete: All sage accounts are inline with the sage allversion'
			PRINT  @Message
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('Sage accounts','Success',0,@Message)		
		END
		ELSE
		BEGIN
			SELECT @Message = 'Failed: There are ' + CONVERT(varchar(10), @MsaAccountCheck) + ' sage accounts are not inline with the sage allversion table'
			PRINT  @Message	
			INSERT INTO #ValidationResults (Category,Status,Errors,Message) Values ('Sage accounts','Failed',@MsaAccountCheck,@Message)
		END

		

		-----------------------------------------------------------------------------
		---------------------------End of Current active version validation----------
		-----------------------------------------------------------------------------
		
--------------------------------------------------------------------------------
---------------------------END of validation------------------------------------
--------------------------------------------------------------------------------
Select * from #ValidationResults
	where Status in ('Failed')
	--OR Category in ('All versions Accounts')
END";
            }
        }
    }
}
