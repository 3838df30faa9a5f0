/*
 * Exposes one database update step through the IUpdateScripts members: a run position, a display
 * name, SQL text and an empty parameter set. Running the SQL only creates the stored procedure
 * _as_DORDERA_UpdateAccountTypes, and its body acts only when that procedure is executed. Each
 * execution rebuilds a table of full account type names and ensures type 94 exists in
 * _etblGLAccountTypes. It can then reassign types in _as_DORDERA_AccountExtension from a SCOA
 * chart, copy them to Accounts for accounts with an extension row, and copy each account's type
 * and branch to the budget and balance tables. Each copy reads what the step before it wrote, so
 * the steps cannot be reordered.
 */
using System.Collections.Generic;

namespace BudgetModule.MEF.UpdateScripts.Version_1._09._10.Scripts
{
    /// <summary>
    /// Every member returns a fixed value and the class keeps no state, so repeated reads give the
    /// same script. The attribute leaves the class out of code coverage results.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class CreateUpdateAccountTypeStoredProcedure : Lordenix.Helpers.Update.Interfaces.IUpdateScripts
    {
        /// <summary>
        /// Position of this script among the update scripts. Other scripts that execute
        /// _as_DORDERA_UpdateAccountTypes must come after 6.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            // Moving this number past a script that executes the procedure would make that script
            // fail, because the procedure would not exist yet when it runs.
            get
            {
                // A literal rather than a computed value, so it does not shift when other scripts
                // are added or renumbered.
                return 6;
            }
        }

        /// <summary>
        /// Label for the step only. It is not part of the SQL, so renaming the procedure inside
        /// UpdateScriptQuery leaves this text naming the old one.
        /// </summary>
        public string UpdateScriptName
        {
            get
            {
                return "Create the _as_DORDERA_UpdateAccountTypes stored procedure";
            }
        }

        /// <summary>
        /// Returns one CREATE PROCEDURE statement, which SQL Server requires to be alone in its
        /// batch. Because it uses CREATE rather than ALTER, it fails if an object named
        /// _as_DORDERA_UpdateAccountTypes already exists. Inside the body,
        /// _as_DORDERA_FullAccountType is truncated when present or created when absent, and it is
        /// empty either way before the inserts. Every execution therefore leaves the same rows, IDs
        /// 1 to 94 with 11 inserted out of sequence. The type 94 row goes into _etblGLAccountTypes
        /// only when no row has its description, so repeated executions add it once.
        /// </summary>
        public string UpdateScriptQuery
        {
            // Clipped50 holds LEFT(FullATName, 50): 'Cash and Cash Equivalents [Assets - Current
            // Assets]' has 51 characters and loses its closing bracket, while reassignment joins
            // on FullATName. A SCOA node becomes 'ShortDesc2 [ShortDesc0 - ShortDesc1]' for
            // revenue and for balance items, which are SCOAfile 'ITEM AL' in SCOA_V6_1 and prefix
            // IL or IA in SCOA_V6_2. Anything else becomes 'ShortDesc1 [ShortDesc0]', so
            // 'Expenditure' with 'Bulk Purchases' gives 'Bulk Purchases [Expenditure]', ID 31. An
            // empty ShortDesc2 yields '', which matches no row, so the IS NOT NULL filter leaves
            // that account's type unchanged.
            get
            {
                // The procedure takes one argument, @SwitchToVersion. Only 'SCOA_V6_1' and
                // 'SCOA_V6_2' reassign types in _as_DORDERA_AccountExtension. Any other value,
                // including NULL, skips that step. The copy into Accounts and the budget and
                // balance tables still runs from whatever types are already stored.
                return @"-- =============================================
-- Author:		Pat Example
-- Author:		Lordenix B.V.
-- Description:	This Stored proc updates the Account Types
-- TO DO SCOA Version
-- Call: exec _as_DORDERA_UpdateAccountTypes
-- =============================================

CREATE PROCEDURE [dbo]._as_DORDERA_UpdateAccountTypes
@SwitchToVersion Varchar(30)
AS
SET NOCOUNT ON
BEGIN

	--Create mapping with the 50 char lenght on the AccountType name :
	If Exists(Select [Name] from sysobjects where xType = 'U' and [Name] = '_as_DORDERA_FullAccountType')
	BEGIN
		TRUNCATE TABLE _as_DORDERA_FullAccountType
	END
	ELSE
	BEGIN
		Create Table _as_DORDERA_FullAccountType
		(
		ID bigint,
		FullATName varchar(max),
		Clipped50 varchar(50))
	END
	TRUNCATE Table _as_DORDERA_FullAccountType

INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (1  ,'Cash and Cash Equivalents [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (2  ,'Construction Contracts and Receivables [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (3  ,'Control, Clearing and Interface Accounts [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (4  ,'Current Portion of Non-current Receivables [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (5  ,'Deposits [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (6  ,'Fair Value Adjustments [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (7  ,'Income Tax Receivable [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (8  ,'Inventory [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (9  ,'Operating Lease - Straight Lining [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (10 ,'Receivables from Non-exchange Transactions [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (12 ,'Trade and other Receivables from Exchange Transactions [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (13 ,'VAT Receivable [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (14 ,'Biological Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (15 ,'Construction Work-in-progress [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (16 ,'Deferred Tax Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (17 ,'Defined Benefit Asset [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (18 ,'Heritage Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (19 ,'Intangible Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (20 ,'Intercompany/Parent-subsidiary Transactions [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (21 ,'Investment in Associate [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (22 ,'Investment in Joint Venture [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (23 ,'Investment in Subsidiary [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (24 ,'Investment Property [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (25 ,'Investments [Assets - Non-current Assets]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (26 ,'Non-current Receivables from Non-exchange Transactions [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (27 ,'Operating Lease Receivable [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (28 ,'Property, Plant and Equipment [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (29 ,'Trade and Other Receivables from Exchange Transactions [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (30 ,'Bad Debts Written Off [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (31 ,'Bulk Purchases [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (32 ,'Contracted Services [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (33 ,'Default [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (34 ,'Depreciation and Amortisation [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (35 ,'Discontinued Operations [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (36 ,'Employee Related Cost [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (37 ,'Income Tax [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (38 ,'Interest, Dividends and Rent on Land [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (39 ,'Inventory Consumed [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (40 ,'Operating Leases [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (41 ,'Operational Cost [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (42 ,'Remuneration of Councillors [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (43 ,'Share of Surplus/Deficit attributable to Associate [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (44 ,'Share of Surplus/Deficit attributable to Joint Venture [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (45 ,'Share of Surplus/Deficit attributable to Minorities [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (46 ,'Statutory Payments other than Income Taxes [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (47 ,'Transfers and Subsidies [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (48 ,'Discontinued Operations and Disposals of Non-current Assets [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (49 ,'Disposal of Fixed and Intangible Assets [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (50 ,'Fair Value Adjustment [Gains and Losses]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (51 ,'Foreign Exchange [Gains and Losses]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (52 ,'Impairment Loss [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (53 ,'Inventory [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (54 ,'Reversal of Impairment Loss [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (55 ,'Water Losses [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (56 ,'Bank Overdraft [Liabilities - Current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (57 ,'Consumer Deposits [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (58 ,'Deferred Tax Liabilities [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (59 ,'Defined Benefit Obligations [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (60 ,'Financial Liabilities [Liabilities - Current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (61 ,'Income Tax Payable [Liabilities - Current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (62 ,'Intercompany/Parent-subsidiary Transactions [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (63 ,'Output VAT [Liabilities - Current Liabilities]'  );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (64 ,'Output VAT:  Provision for Doubtful Debt Impairment [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (65 ,'Provision and Impairment [Liabilities - Current Liabilities]'  );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (66 ,'Trade and Other Payable Exchange Transactions [Liabilities - Current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (67 ,'Trade and Other Payable Non-exchange Transactions [Liabilities - Current Liabilities]'  );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (68 ,'VAT Credit:  Output Accrual [Liabilities - Current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (69 ,'VAT Payable (Control) [Liabilities - Current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (70 ,'Deferred Tax Liabilities [Liabilities - Non-current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (71 ,'Defined Benefit Obligations [Liabilities - Non-current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (72 ,'Financial Liabilities [Liabilities - Non-current Liabilities]'  );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (73 ,'Provision and Impairment [Liabilities - Non-current Liabilities]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (11 ,'Accumulated Surplus/(Deficit) [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (74 ,'Equity [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (75 ,'Non-controlling Interest [Net Assets]'  );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (76 ,'Reserves and Funds [Net Assets]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (77 ,'Share Premium [Net Assets]'  );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (78 ,'Default [Revenue]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (79 ,'Discontinued Operations [Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (80 ,'Agency Services [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (81 ,'Intercompany/Parent-subsidiary Transactions [Revenue - Exchange Revenue]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (82 ,'Interest, Dividend and Rent on Land [Revenue - Exchange Revenue]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (83 ,'Licences or Permits [Revenue - Exchange Revenue]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (84 ,'Operational Revenue [Revenue - Exchange Revenue]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (85 ,'Rental from Fixed Assets [Revenue - Exchange Revenue]' );
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (86 ,'Sales of Goods and Rendering of Services [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (87 ,'Service Charges [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (88 ,'Fines, Penalties and Forfeits [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (89 ,'Interest, Dividend and Rent on Land [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (90 ,'Licences or Permits [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (91 ,'Property Rates [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (92 ,'Surcharges and Taxes [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (93 ,'Transfers and Subsidies [Revenue - Non-exchange Revenue]');
--6.2	new type...
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName]) VALUES (94 ,'Surplus / Deficit [Expenditure]');
UPDATE [_as_DORDERA_FullAccountType] set clipped50 = Left([FullATName],50)


IF(Select COUNT(*) from _etblGLAccountTypes  where cAccountTypeDescription  = 'Surplus / Deficit [Expenditure]') = 0 BEGIN
	INSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)
		Values(94,'Surplus / Deficit [Expenditure]',0,1,2,27,0)
END

 
IF @SwitchToVersion = 'SCOA_V6_1' BEGIN
UPDATE AE 
		SET AE.AccountType = NewATLink.AccountTypeID
		,AE.AccountTypeDescription = NewATLink.FullATName

	FROM _as_DORDERA_AccountExtension AE
	LEFT JOIN (
SELECT AT.ID  as AccountTypeID,
	*
FROM(
SELECT
					AE.ID as AccountID
					,CASE WHEN SCOA.SCOAfile = 'ITEM AL' THEN
						CASE WHEN SCOA.ShortDesc2 <> '' THEN
								SCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'
							 ELSE
								''
							END							
						WHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN
							CASE WHEN SCOA.ShortDesc2 <> '' THEN
								SCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'
							 ELSE
								''
							END	
						ELSE
							SCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'
						END AS AFSCat

	 FROM _as_DORDERA_AccountExtension AE
LEFT JOIN _as_DORDERA_SegmentModel S1 on S1.ID = AE.SegmentModel1Id
LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] SCOA on SCOA.SCOAId = S1.NodeGuid) NewATLink
LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat
) NewATLink on NewATLink.AccountID = AE.ID
WHERE NewATLink.AccountTypeID IS NOT NULL
END
--UPDATE APP
IF @SwitchToVersion = 'SCOA_V6_2' BEGIN
UPDATE AE 
		SET AE.AccountType = NewATLink.AccountTypeID
		,AE.AccountTypeDescription = NewATLink.FullATName

	FROM _as_DORDERA_AccountExtension AE
	LEFT JOIN (
SELECT AT.ID  as AccountTypeID,
	*
FROM(
SELECT
					AE.ID as AccountID
					,CASE WHEN SCOA.AccountNumberPrefix in ('IL','IA') THEN
						CASE WHEN SCOA.ShortDesc2 <> '' THEN
								SCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'
							 ELSE
								''
							END							
						WHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN
							CASE WHEN SCOA.ShortDesc2 <> '' THEN
								SCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'
							 ELSE
								''
							END	
						ELSE
							SCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'
						END AS AFSCat

	 FROM _as_DORDERA_AccountExtension AE
LEFT JOIN _as_DORDERA_SegmentModel S1 on S1.ID = AE.SegmentModel1Id
LEFT JOIN [SCOA].[dbo].[SCOA_V6_2] SCOA on SCOA.SCOAId = S1.NodeGuid) NewATLink
LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat
) NewATLink on NewATLink.AccountID = AE.ID
WHERE NewATLink.AccountTypeID IS NOT NULL

END


--UPDATE SAGE
Update A
	Set A.iAccountType = Ae.AccountType
FROM Accounts A
LEFT JOIN _as_DORDERA_AccountExtension AE on AE.AccountId = A.AccountLink 
WHERE AE.ID IS NOT NULL



--UPDATE Relations in Sage

UPDATE _etblBudgets SET _etblBudgets_iBranchID = A.Accounts_iBranchID, iBudgetAccountType = A.iAccountType
	FROM _etblBudgets LEFT JOIN Accounts A ON _etblBudgets.iBudgetAccountID = A.AccountLink
	WHERE A.AccountLink is not null

	--BUDGETS PREV:
UPDATE _etblBudgetsPrev SET _etblBudgetsPrev_iBranchID = A.Accounts_iBranchID, iBudgetPrevAccountType = A.iAccountType
	FROM _etblBudgetsPrev LEFT JOIN Accounts A ON _etblBudgetsPrev.iBudgetPrevAccountID = A.AccountLink
	WHERE A.AccountLink is not null
	--Account Balances:
UPDATE _etblAccBlnc SET _etblAccBlnc_iBranchID = A.Accounts_iBranchID, iAccBlncAccountType = A.iAccountType
	FROM _etblAccBlnc LEFT JOIN Accounts A ON _etblAccBlnc.iAccBlncAccountID = A.AccountLink
	WHERE A.AccountLink is not null
	--Account Balances PREV:
UPDATE _etblAccPrev SET _etblAccPrev_iBranchID = A.Accounts_iBranchID, iAccPrevAccountType = A.iAccountType
	FROM _etblAccPrev LEFT JOIN Accounts A ON _etblAccPrev.iAccPrevAccountID = A.AccountLink
	WHERE A.AccountLink is not null

	
END";
            }
        }

        /// <summary>
        /// Values for the CREATE statement itself, not for the procedure it defines.
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            get
            {
                // A new empty dictionary on every read. The CREATE text has no placeholders to
                // bind, because @SwitchToVersion is the procedure's own parameter and gets its
                // value only when the procedure is executed later.
                return new Dictionary<string, object>();
            }
        }
    }
}
