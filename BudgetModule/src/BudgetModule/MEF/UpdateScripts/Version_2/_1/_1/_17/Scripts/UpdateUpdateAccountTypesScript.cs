/*
 * Supplies, through the IUpdateScripts members, a fixed order number, a label, an empty parameter
 * set and one block of T-SQL that defines a stored procedure. None of the getters touches a
 * database: each returns a constant or a freshly built object. When the procedure is later
 * executed with a target version and a system switch, it first rebuilds a lookup table of
 * account-type names and aligns the general-ledger account-type rows with it. It then reassigns
 * each account's type by building a category string from the linked classification row and
 * matching that string against the lookup table.
 */
using Lordenix.Helpers.Update.Interfaces;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BudgetModule.MEF.UpdateScripts.Version_2._1._1._17.Scripts
{
    /// <summary>
    /// Supplies the text that creates the _as_DORDERA_UpdateAccountTypes procedure; it does not call
    /// the procedure. CREATE PROCEDURE fails when a procedure of that name already exists, so this
    /// text only succeeds where none is present.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class UpdateUpdateAccountTypesScript : IUpdateScripts
    {
        /// <summary>
        /// Order value exposed through the interface; the getter takes no input, so every read
        /// gives the same number. Creating the procedure does not require the tables it names to
        /// exist, because SQL Server resolves table names when a procedure runs rather than when it
        /// is created. The position given here therefore affects when the procedure comes into
        /// existence, not whether its tables are present at that moment.
        /// </summary>
        public int UpdateScriptRunOrder
        {
            // Returned as a literal on each read, with no lookup or computation; nothing in this
            // class reads it, so its effect rests wholly on how callers of the interface use it.
            get { return 4; }
        }

        /// <summary>
        /// Readable label for this script; nothing in this class uses it and it plays no part in
        /// the SQL text.
        /// </summary>
        public string UpdateScriptName
        {
            // The label names the same procedure that the query text creates, so renaming the
            // procedure inside the query leaves this label out of step unless it is edited as
            // well.
            get { return "Update the _as_DORDERA_UpdateAccountTypes script"; }
        }

        /// <summary>
        /// Each account update builds a category string from the classification row linked through
        /// the account's first segment, then matches it to a lookup-table name to obtain the new
        /// type ID. Rows with SCOAfile 'ITEM AL' (6.1) or prefix IL or IA (6.2, 6.3), and revenue
        /// rows, give ShortDesc2 [ShortDesc0 - ShortDesc1], for example 'Inventory [Assets -
        /// Current Assets]' maps to ID 8. All other rows give ShortDesc1 [ShortDesc0], for example
        /// 'Bulk Purchases [Expenditure]' maps to ID 31. An empty ShortDesc2 yields '', and a
        /// missing classification row yields NULL under the default concatenation setting. Neither
        /// value matches any name, so that account is left unchanged.
        /// </summary>
        public string UpdateScriptQuery
        {
            // The lookup table is an ordinary user table that is dropped if present and then
            // recreated, so every call starts from the same rows: IDs 1 to 97 except 36. The ID 11
            // row is inserted late, but rows are matched only by ID, so insert order has no
            // effect. The clipped columns are filled afterwards with LEFT(...,50). For example,
            // '7100 - Cash and Cash Equivalents [Assets - Current Assets]' is 58 characters and
            // clips to '7100 - Cash and Cash Equivalents [Assets - Current', while '4000 - Bad
            // Debts Written Off [Expenditure]' is kept whole. The table remains after the call
            // ends.
            get
            {
                // The account-type rows are adjusted in a fixed order. If no row holds either form
                // of 'Surplus / Deficit [Expenditure]', row 94 is replaced with the unnumbered
                // form. While row 94 still holds that unnumbered form, rows 36 and 95 are removed
                // and 95 is re-added with its numbered description. Rows 96 and 97 are added when
                // row 96 with its 50-character description is absent. Once row 95 carries its
                // numbered text, every row whose ID appears in the lookup table receives the
                // clipped numbered name. This renames 94 to '5600 - Surplus / Deficit
                // [Expenditure]', so the 36/95 step does not run again on later calls.
                return
				@"-- =============================================
-- Author:		John Smith
-- Author:		Lordenix B.V.
-- Description:	This Stored proc updates the Account Types
-- TO DO SCOA Version
-- Call: exec _as_DORDERA_UpdateAccountTypes @SwitchToVersion = 'SCOA_V6_2', @SwitchSystem = 'Sage'
-- =============================================
CREATE PROCEDURE [dbo]._as_DORDERA_UpdateAccountTypes
@SwitchToVersion Varchar(30),
@SwitchSystem	varchar(20)			-- 'Sage','DORDERA'
AS
SET NOCOUNT ON
BEGIN
	--Create mapping with the 50 char lenght on the AccountType name :
	If Exists(Select [Name] from sysobjects where xType = 'U' and [Name] = '_as_DORDERA_FullAccountType')
	BEGIN
		DROP TABLE _as_DORDERA_FullAccountType
	END

	Create Table _as_DORDERA_FullAccountType
	(
		ID bigint,
		FullATName varchar(max),
		Clipped50 varchar(50),
		FullATNameWithNumbers varchar(max),
		Clipped50WithNumbers varchar(50)
	)

INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (1  ,'Cash and Cash Equivalents [Assets - Current Assets]',						'7100 - Cash and Cash Equivalents [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (2  ,'Construction Contracts and Receivables [Assets - Current Assets]',			'7200 - Construction Contracts and Receivables [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (3  ,'Control, Clearing and Interface Accounts [Assets - Current Assets]',		'7220 - Control, Clearing and Interface Accounts [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (4  ,'Current Portion of Non-current Receivables [Assets - Current Assets]',		'7300 - Current Portion of Non-current Receivables [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (5  ,'Deposits [Assets - Current Assets]',												'7400 - Deposits [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (6  ,'Fair Value Adjustments [Assets - Current Assets]',						'7500 - Fair Value Adjustments [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (7  ,'Income Tax Receivable [Assets - Current Assets]',							'7550 - Income Tax Receivable [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (8  ,'Inventory [Assets - Current Assets]',												'7600 - Inventory [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (9  ,'Operating Lease - Straight Lining [Assets - Current Assets]',			'7710 - Operating Lease - Straight Lining [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (10 ,'Receivables from Non-exchange Transactions [Assets - Current Assets]',		'7820 - Receivables from Non-exchange Transactions [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (12 ,'Trade and other Receivables from Exchange Transactions [Assets - Current Assets]',	'7860 - Trade and other Receivables from Exchange Transactions [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (13 ,'VAT Receivable [Assets - Current Assets]',												'7900 - VAT Receivable [Assets - Current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (14 ,'Biological Assets [Assets - Non-current Assets]',							'8100 - Biological Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (15 ,'Construction Work-in-progress [Assets - Non-current Assets]',				'8200 - Construction Work-in-progress [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (16 ,'Deferred Tax Assets [Assets - Non-current Assets]',							'8310 - Deferred Tax Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (17 ,'Defined Benefit Asset [Assets - Non-current Assets]',						'8340 - Defined Benefit Asset [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (18 ,'Heritage Assets [Assets - Non-current Assets]',								'8400 - Heritage Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (19 ,'Intangible Assets [Assets - Non-current Assets]',							'8500 - Intangible Assets [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (20 ,'Intercompany/Parent-subsidiary Transactions [Assets - Non-current Assets]',	'8610 - Intercompany/Parent-subsidiary Transactions [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (21 ,'Investment in Associate [Assets - Non-current Assets]',					'8620 - Investment in Associate [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (22 ,'Investment in Joint Venture [Assets - Non-current Assets]',				'8630 - Investment in Joint Venture [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (23 ,'Investment in Subsidiary [Assets - Non-current Assets]',					'8640 - Investment in Subsidiary [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (24 ,'Investment Property [Assets - Non-current Assets]',						'8700 - Investment Property [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (25 ,'Investments [Assets - Non-current Assets]' ,							'8800 - Investments [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (26 ,'Non-current Receivables from Non-exchange Transactions [Assets - Non-current Assets]',		'8810 - Non-current Receivables from Non-exchange Transactions [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (27 ,'Operating Lease Receivable [Assets - Non-current Assets]',					'8820 - Operating Lease Receivable [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (28 ,'Property, Plant and Equipment [Assets - Non-current Assets]',				'8900 - Property, Plant and Equipment [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (29 ,'Trade and Other Receivables from Exchange Transactions [Assets - Non-current Assets]',		'8910 - Trade and Other Receivables from Exchange Transactions [Assets - Non-current Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (30 ,'Bad Debts Written Off [Expenditure]',														'4000 - Bad Debts Written Off [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (31 ,'Bulk Purchases [Expenditure]',																	'4100 - Bulk Purchases [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (32 ,'Contracted Services [Expenditure]',														'4200 - Contracted Services [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (33 ,'Default [Expenditure]',																			'4300 - Default [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (34 ,'Depreciation and Amortisation [Expenditure]',												'4400 - Depreciation and Amortisation [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (35 ,'Discontinued Operations [Expenditure]',														'4410 - Discontinued Operations [Expenditure]');
--Added at 95	
--INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (36 ,'Employee Related Cost [Expenditure]','');	
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (37 ,'Income Tax [Expenditure]',															'4510 - Income Tax [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (38 ,'Interest, Dividends and Rent on Land [Expenditure]',									'4520 - Interest, Dividends and Rent on Land [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (39 ,'Inventory Consumed [Expenditure]',														'4600 - Inventory Consumed [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (40 ,'Operating Leases [Expenditure]',														'4700 - Operating Leases [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (41 ,'Operational Cost [Expenditure]',														'4710 - Operational Cost [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (42 ,'Remuneration of Councillors [Expenditure]',												'4800 - Remuneration of Councillors [Expenditure]');

INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (43 ,'Share of Surplus/Deficit attributable to Associate [Expenditure]',			'5000 - Share of Surplus/Deficit attributable to Associate [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (44 ,'Share of Surplus/Deficit attributable to Joint Venture [Expenditure]',		'5100 - Share of Surplus/Deficit attributable to Joint Venture [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (45 ,'Share of Surplus/Deficit attributable to Minorities [Expenditure]',		'5200 - Share of Surplus/Deficit attributable to Minorities [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (46 ,'Statutory Payments other than Income Taxes [Expenditure]',					'5300 - Statutory Payments other than Income Taxes [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (47 ,'Transfers and Subsidies [Expenditure]',											'5400 - Transfers and Subsidies [Expenditure]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (48 ,'Discontinued Operations and Disposals of Non-current Assets [Gains and Losses]',			'5500 - Discontinued Operations and Disposals of Non-current Assets [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (49 ,'Disposal of Fixed and Intangible Assets [Gains and Losses]',				'6000 - Disposal of Fixed and Intangible Assets [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (50 ,'Fair Value Adjustment [Gains and Losses]' ,									'6100 - Fair Value Adjustment [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (51 ,'Foreign Exchange [Gains and Losses]' ,											'6200 - Foreign Exchange [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (52 ,'Impairment Loss [Gains and Losses]',															'6300 - Impairment Loss [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (53 ,'Inventory [Gains and Losses]',														'6400 - Inventory [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (54 ,'Reversal of Impairment Loss [Gains and Losses]',									'6500 - Reversal of Impairment Loss [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (55 ,'Water Losses [Gains and Losses]',														'6600 - Water Losses [Gains and Losses]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (56 ,'Bank Overdraft [Liabilities - Current Liabilities]' ,							'9100 - Bank Overdraft [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (57 ,'Consumer Deposits [Liabilities - Current Liabilities]',							'9200 - Consumer Deposits [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (58 ,'Deferred Tax Liabilities [Liabilities - Current Liabilities]',					'9310 - Deferred Tax Liabilities [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (59 ,'Defined Benefit Obligations [Liabilities - Current Liabilities]',				'9320 - Defined Benefit Obligations [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (60 ,'Financial Liabilities [Liabilities - Current Liabilities]' ,						'9330 - Financial Liabilities [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (61 ,'Income Tax Payable [Liabilities - Current Liabilities]' ,						'9340 - Income Tax Payable [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (62 ,'Intercompany/Parent-subsidiary Transactions [Liabilities - Current Liabilities]','9350 - Intercompany/Parent-subsidiary Transactions [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (63 ,'Output VAT [Liabilities - Current Liabilities]'  ,						'9750 - Output VAT [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (64 ,'Output VAT:  Provision for Doubtful Debt Impairment [Liabilities - Current Liabilities]',	'9760 - Output VAT:  Provision for Doubtful Debt Impairment [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (65 ,'Provision and Impairment [Liabilities - Current Liabilities]'  ,				'9600 - Provision and Impairment [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (66 ,'Trade and Other Payable Exchange Transactions [Liabilities - Current Liabilities]' ,		'9710 - Trade and Other Payable Exchange Transactions [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (67 ,'Trade and Other Payable Non-exchange Transactions [Liabilities - Current Liabilities]'  ,	'9720 - Trade and Other Payable Non-exchange Transactions [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (68 ,'VAT Credit:  Output Accrual [Liabilities - Current Liabilities]' ,					'9730 - VAT Credit:  Output Accrual [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (69 ,'VAT Payable (Control) [Liabilities - Current Liabilities]' ,						'9740 - VAT Payable (Control) [Liabilities - Current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (70 ,'Deferred Tax Liabilities [Liabilities - Non-current Liabilities]' ,				'9820 - Deferred Tax Liabilities [Liabilities - Non-current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (71 ,'Defined Benefit Obligations [Liabilities - Non-current Liabilities]' ,				'9840 - Defined Benefit Obligations [Liabilities - Non-current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (72 ,'Financial Liabilities [Liabilities - Non-current Liabilities]'  ,					'9860 - Financial Liabilities [Liabilities - Non-current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (73 ,'Provision and Impairment [Liabilities - Non-current Liabilities]' ,				'9880 - Provision and Impairment [Liabilities - Non-current Liabilities]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (11 ,'Accumulated Surplus/(Deficit) [Net Assets]',										'9910 - Accumulated Surplus/(Deficit) [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (74 ,'Equity [Net Assets]',																		'9920 - Equity [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (75 ,'Non-controlling Interest [Net Assets]'  ,								'9930 - Non-controlling Interest [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (76 ,'Reserves and Funds [Net Assets]' ,									'9940 - Reserves and Funds [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (77 ,'Share Premium [Net Assets]'  ,										'9950 - Share Premium [Net Assets]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (78 ,'Default [Revenue]' ,															'0100 - Default [Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (79 ,'Discontinued Operations [Revenue]',													'0200 - Discontinued Operations [Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (80 ,'Agency Services [Revenue - Exchange Revenue]',											'1000 - Agency Services [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (81 ,'Intercompany/Parent-subsidiary Transactions [Revenue - Exchange Revenue]' ,		'1020 - Intercompany/Parent-subsidiary Transactions [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (82 ,'Interest, Dividend and Rent on Land [Revenue - Exchange Revenue]' ,				'1100 - Interest, Dividend and Rent on Land [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (83 ,'Licences or Permits [Revenue - Exchange Revenue]' ,							'1200 - Licences or Permits [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (84 ,'Operational Revenue [Revenue - Exchange Revenue]' ,							'1300 - Operational Revenue [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (85 ,'Rental from Fixed Assets [Revenue - Exchange Revenue]' ,					'1400 - Rental from Fixed Assets [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (86 ,'Sales of Goods and Rendering of Services [Revenue - Exchange Revenue]',			'1500 - Sales of Goods and Rendering of Services [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (87 ,'Service Charges [Revenue - Exchange Revenue]',												'1600 - Service Charges [Revenue - Exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (88 ,'Fines, Penalties and Forfeits [Revenue - Non-exchange Revenue]',				'2100 - Fines, Penalties and Forfeits [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (89 ,'Interest, Dividend and Rent on Land [Revenue - Non-exchange Revenue]',			'2200 - Interest, Dividend and Rent on Land [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (90 ,'Licences or Permits [Revenue - Non-exchange Revenue]',							'2300 - Licences or Permits [Revenue - Non-exchange Revenue');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (91 ,'Property Rates [Revenue - Non-exchange Revenue]',							'2400 - Property Rates [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (92 ,'Surcharges and Taxes [Revenue - Non-exchange Revenue]',							'2500 - Surcharges and Taxes [Revenue - Non-exchange Revenue]');
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (93 ,'Transfers and Subsidies [Revenue - Non-exchange Revenue]',					'3000 - Transfers and Subsidies [Revenue - Non-exchange Revenue]');
--6.2	new type...
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (94 ,'Surplus / Deficit [Expenditure]',												'5600 - Surplus / Deficit [Expenditure]');
--Switch the 36 ID to a new ID
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (95 ,'Employee Related Cost [Expenditure]',											'4900 - Employee Related Cost [Expenditure]');
--6.3	new type...
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (96 ,'Property Rates by Usage [Revenue - Non-exchange Revenue]',		'3100 - Property Rates by Usage [Revenue - Non-exchange Revenue]');		
INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (97 ,'Service Charges [Revenue - Non-exchange Revenue]',			'3200 - Service Charges [Revenue - Non-exchange Revenue]');		

UPDATE [_as_DORDERA_FullAccountType] set clipped50 = Left([FullATName],50)
UPDATE [_as_DORDERA_FullAccountType] set Clipped50WithNumbers = Left([FullATNameWithNumbers],50)

IF(Select COUNT(*) from _etblGLAccountTypes  where cAccountTypeDescription  in('Surplus / Deficit [Expenditure]','5600 - Surplus / Deficit [Expenditure]')) = 0 BEGIN
	DELETE FROM _etblGLAccountTypes where idGLAccountType = 94
	INSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)
		Values(94,'Surplus / Deficit [Expenditure]',0,1,2,27,0)
END

IF(Select COUNT(*) from _etblGLAccountTypes  where idGLAccountType=94 AND  cAccountTypeDescription  = 'Surplus / Deficit [Expenditure]') = 1 BEGIN
	--DELETE THE AT on row 36. (Reserved AT for something...)
	DELETE FROM _etblGLAccountTypes where idGLAccountType = 36
	DELETE FROM _etblGLAccountTypes where idGLAccountType = 95
	INSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)
		Values(95,'4900 - Employee Related Cost [Expenditure]',0,1,2,27,0)
END
 

 IF(Select COUNT(*) from _etblGLAccountTypes  where idGLAccountType=96 AND  cAccountTypeDescription  = LEFT('3100 - Property Rates by Usage [Revenue - Non-exchange Revenue]',50)) = 0 BEGIN
	
	INSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)
		Values(96,LEFT('3100 - Property Rates by Usage [Revenue - Non-exchange Revenue]',50),0,0,1,16,0)
	INSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)
		Values(97,LEFT('3200 - Service Charges [Revenue - Non-exchange Revenue]',50),0,0,1,17,0)
END

 --CHECK IF THE NUMBERS ARE ADDED TO THE AT's:

 IF(Select COUNT(*) from _etblGLAccountTypes  where idGLAccountType =  95 AND cAccountTypeDescription = '4900 - Employee Related Cost [Expenditure]'   )= 1 BEGIN
	--If we are here we have the 95 added, we just need to add the numbers:
	
	UPDATE AT SET AT.cAccountTypeDescription = FT.Clipped50WithNumbers from _etblGLAccountTypes AT 
		INNER JOIN [_as_DORDERA_FullAccountType] FT on FT.ID = AT.idGLAccountType
END


IF @SwitchSystem = 'DORDERA'
	BEGIN
		--6.1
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
			WHERE AE.scoaversion =1 AND NewATLink.AccountTypeID IS NOT NULL
		END--6.1 DORDERA
		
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
		WHERE AE.scoaversion =2 AND NewATLink.AccountTypeID IS NOT NULL
		END --6.2 -dordera

		IF @SwitchToVersion = 'SCOA_V6_3' BEGIN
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
		LEFT JOIN [SCOA].[dbo].[SCOA_V6_3] SCOA on SCOA.SCOAId = S1.NodeGuid) NewATLink
		LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat
		) NewATLink on NewATLink.AccountID = AE.ID
		WHERE AE.scoaversion =3 AND NewATLink.AccountTypeID IS NOT NULL
		END --6.3 -dordera
	END --DORDERA

	

IF @SwitchSystem = 'Sage'
	BEGIN

	--6.1
		IF @SwitchToVersion = 'SCOA_V6_1' BEGIN
			UPDATE AE 
					SET AE.iAccountType = NewATLink.AccountTypeID
				FROM Accounts AE
				LEFT JOIN (
			SELECT AT.ID  as AccountTypeID,
				*
			FROM(
			SELECT
								 AE.AccountLink as AccountID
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

				 FROM Accounts AE
			LEFT JOIN _etblglsegment S1 on S1.idSegment = AE.iGLSegment1ID
			LEFT JOIN [SCOA].[dbo].[SCOA_V6_1] SCOA on SCOA.SCOAId = cast( COALESCE(S1.ucGLSGUID,'00000000-0000-0000-0000-000000000000') as uniqueidentifier)) NewATLink
			LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat
			) NewATLink on NewATLink.AccountID = AE.AccountLink
			WHERE AE.uiSCOAVersion = 1 AND NewATLink.AccountTypeID IS NOT NULL
		END--6.1 -Sage
		
		IF @SwitchToVersion = 'SCOA_V6_2' BEGIN--6.2
		UPDATE AE 
				SET AE.iAccountType = NewATLink.AccountTypeID

			FROM Accounts AE
			LEFT JOIN (
		SELECT AT.ID  as AccountTypeID,
			*
		FROM(
		SELECT
							AE.AccountLink as AccountID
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

			 FROM Accounts AE
		LEFT JOIN _etblGLSegment S1 on S1.idSegment = AE.iGLSegment1ID
		LEFT JOIN [SCOA].[dbo].[SCOA_V6_2] SCOA on SCOA.SCOAId = cast( COALESCE(S1.ucGLSGUID,'00000000-0000-0000-0000-000000000000') as uniqueidentifier)) NewATLink
		LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat
		) NewATLink on NewATLink.AccountID = AE.accountlink
		WHERE AE.uiSCOAVersion = 2 AND NewATLink.AccountTypeID IS NOT NULL
		END --6.2 -  Sage

		IF @SwitchToVersion = 'SCOA_V6_3' BEGIN--6.3
	
		UPDATE AE 
				SET AE.iAccountType = NewATLink.AccountTypeID

			FROM Accounts AE
			LEFT JOIN (
		SELECT AT.ID  as AccountTypeID,
			*
		FROM(
		SELECT
							AE.AccountLink as AccountID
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

			 FROM Accounts AE
		LEFT JOIN _etblGLSegment S1 on S1.idSegment = AE.iGLSegment1ID
		LEFT JOIN [SCOA].[dbo].[SCOA_V6_3] SCOA on SCOA.SCOAId = cast( COALESCE(S1.ucGLSGUID,'00000000-0000-0000-0000-000000000000') as uniqueidentifier)) NewATLink
		LEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat
		) NewATLink on NewATLink.AccountID = AE.accountlink
		WHERE AE.uiSCOAVersion = 3 AND NewATLink.AccountTypeID IS NOT NULL
		END --6.3 -  Sage

		----UPDATE SAGE
		--Update A
		--	Set A.iAccountType = Ae.AccountType
		--FROM Accounts A
		--LEFT JOIN _as_DORDERA_AccountExtension AE on AE.AccountId = A.AccountLink 
		--WHERE AE.ID IS NOT NULL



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
	END
	

END";
            }
        }

        public Dictionary<string, object> Parameters
        {
            // A new, empty dictionary is built on every read, so any entries a caller adds to it
            // are not kept for the next read.
            get { return new Dictionary<string, object>(); }
        }
    }
}
