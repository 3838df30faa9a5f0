/*
 * Builds, as one C# string, a T-SQL procedure that rebuilds a lookup of full account-type names,
 * adds or renames the _etblGLAccountTypes rows for IDs 94 to 97, and then reassigns account types
 * on account rows. Nothing runs here; the partial StoredProcedures class only exposes the text
 * through a private property. Inside the script, the lookup table is filled before any update,
 * since the renaming copies its Clipped50WithNumbers column by matching ID and every later join
 * matches on its FullATName. @SwitchSystem picks which account table is updated, and
 * @SwitchToVersion picks which [SCOA] version table supplies the names.
 */
namespace BudgetModule
{
    public partial class StoredProcedures
    {


        #region Update AccountTypes Stored Proc
        /// <summary>
        /// Returns the T-SQL text of a CREATE PROCEDURE script for _as_DORDERA_UpdateAccountTypes;
        /// nothing runs until the caller executes this text against the company database.
        /// </summary>
        private string CreateUpdateAccountTypes
        {
            // Accounts are matched by text. For each account, the script reads ShortDesc0,
            // ShortDesc1 and ShortDesc2 from its segment's row in the chosen version table. It
            // builds the label 'ShortDesc2 [ShortDesc0 - ShortDesc1]' for the item or revenue
            // cases and 'ShortDesc1 [ShortDesc0]' otherwise, then joins that label to FullATName.
            // For example, an 'IA' prefix row with 'Assets', 'Current Assets' and 'Inventory'
            // gives 'Inventory [Assets - Current Assets]', which is ID 8. A label with no exact
            // match yields a null ID, and that account is left unchanged. Any other switch value
            // updates no accounts.
            get
            {
                // Each run of the procedure first drops and rebuilds _as_DORDERA_FullAccountType, so
                // any rows added to that table by hand are lost on the next run.
                return "-- =============================================\r\n" +
                            "-- Author:\t\tJane Doe\r\n" +
                            "-- Author:\t\tLordenix B.V.\r\n" +
                            "-- Description:\tThis Stored proc updates the Account Types\r\n" +
                            "-- TO DO SCOA Version\r\n" +
                            "-- Call: exec _as_DORDERA_UpdateAccountTypes @SwitchToVersion = 'SCOA_V6_2', @SwitchSystem = 'Sage'\r\n" +
                            "-- =============================================\r\n" +
                            "CREATE PROCEDURE [dbo]._as_DORDERA_UpdateAccountTypes\r\n" +
                            "@SwitchToVersion Varchar(30),\r\n" +
                            "@SwitchSystem\tvarchar(20)\t\t\t-- 'Sage','DORDERA'\r\n" +
                            "AS\r\n" +
                            "SET NOCOUNT ON\r\n" +
                            "BEGIN\r\n" +
                            "\t--Create mapping with the 50 char lenght on the AccountType name :\r\n" +
                            "\tIf Exists(Select [Name] from sysobjects where xType = 'U' and [Name] = '_as_DORDERA_FullAccountType')\r\n" +
                            "\tBEGIN\r\n" +
                            "\t\tDROP TABLE _as_DORDERA_FullAccountType\r\n" +
                            "\tEND\r\n" +
                            "\r\n" +
                            "\tCreate Table _as_DORDERA_FullAccountType\r\n" +
                            "\t(\r\n" +
                            "\t\tID bigint,\r\n" +
                            "\t\tFullATName varchar(max),\r\n" +
                            "\t\tClipped50 varchar(50),\r\n" +
                            "\t\tFullATNameWithNumbers varchar(max),\r\n" +
                            "\t\tClipped50WithNumbers varchar(50)\r\n" +
                            "\t)\r\n" +
                            "\r\n" +


                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (1  ,'Cash and Cash Equivalents [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t'7100 - Cash and Cash Equivalents [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (2  ,'Construction Contracts and Receivables [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t'7200 - Construction Contracts and Receivables [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (3  ,'Control, Clearing and Interface Accounts [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t'7220 - Control, Clearing and Interface Accounts [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (4  ,'Current Portion of Non-current Receivables [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t'7300 - Current Portion of Non-current Receivables [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (5  ,'Deposits [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'7400 - Deposits [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (6  ,'Fair Value Adjustments [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'7500 - Fair Value Adjustments [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (7  ,'Income Tax Receivable [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'7550 - Income Tax Receivable [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (8  ,'Inventory [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'7600 - Inventory [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (9  ,'Operating Lease - Straight Lining [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t'7710 - Operating Lease - Straight Lining [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (10 ,'Receivables from Non-exchange Transactions [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t'7820 - Receivables from Non-exchange Transactions [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (12 ,'Trade and other Receivables from Exchange Transactions [Assets - Current Assets]'," +
                            "\t\t\t'7860 - Trade and other Receivables from Exchange Transactions [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (13 ,'VAT Receivable [Assets - Current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t'7900 - VAT Receivable [Assets - Current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (14 ,'Biological Assets [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'8100 - Biological Assets [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (15 ,'Construction Work-in-progress [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t'8200 - Construction Work-in-progress [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (16 ,'Deferred Tax Assets [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t'8310 - Deferred Tax Assets [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (17 ,'Defined Benefit Asset [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t'8340 - Defined Benefit Asset [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (18 ,'Heritage Assets [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'8400 - Heritage Assets [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (19 ,'Intangible Assets [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'8500 - Intangible Assets [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (20 ,'Intercompany/Parent-subsidiary Transactions [Assets - Non-current Assets]'," +
                            "\t\t\t\t'8610 - Intercompany/Parent-subsidiary Transactions [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (21 ,'Investment in Associate [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t'8620 - Investment in Associate [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (22 ,'Investment in Joint Venture [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t'8630 - Investment in Joint Venture [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (23 ,'Investment in Subsidiary [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t'8640 - Investment in Subsidiary [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (24 ,'Investment Property [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t'8700 - Investment Property [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (25 ,'Investments [Assets - Non-current Assets]' ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'8800 - Investments [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (26 ,'Non-current Receivables from Non-exchange Transactions [Assets - Non-current Assets]'," +
                            "\t\t'8810 - Non-current Receivables from Non-exchange Transactions [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (27 ,'Operating Lease Receivable [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t\t'8820 - Operating Lease Receivable [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (28 ,'Property, Plant and Equipment [Assets - Non-current Assets]'," +
                            "\t\t\t\t\t\t\t\t'8900 - Property, Plant and Equipment [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (29 ,'Trade and Other Receivables from Exchange Transactions [Assets - Non-current Assets]'," +
                            "\t\t'8910 - Trade and Other Receivables from Exchange Transactions [Assets - Non-current Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (30 ,'Bad Debts Written Off [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4000 - Bad Debts Written Off [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (31 ,'Bulk Purchases [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4100 - Bulk Purchases [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (32 ,'Contracted Services [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4200 - Contracted Services [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (33 ,'Default [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4300 - Default [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (34 ,'Depreciation and Amortisation [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'4400 - Depreciation and Amortisation [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (35 ,'Discontinued Operations [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t'4410 - Discontinued Operations [Expenditure]');\r\n" +
                            "--Added at 95\t\r\n" +
                            "--INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (36 ,'Employee Related Cost [Expenditure]','');\t\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (37 ,'Income Tax [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4510 - Income Tax [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (38 ,'Interest, Dividends and Rent on Land [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t'4520 - Interest, Dividends and Rent on Land [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (39 ,'Inventory Consumed [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4600 - Inventory Consumed [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (40 ,'Operating Leases [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4700 - Operating Leases [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (41 ,'Operational Cost [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4710 - Operational Cost [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (42 ,'Remuneration of Councillors [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'4800 - Remuneration of Councillors [Expenditure]');\r\n" +
                            "\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (43 ,'Share of Surplus/Deficit attributable to Associate [Expenditure]'," +
                            "\t\t\t\t\t\t\t'5000 - Share of Surplus/Deficit attributable to Associate [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (44 ,'Share of Surplus/Deficit attributable to Joint Venture [Expenditure]'," +
                            "\t\t\t\t\t\t'5100 - Share of Surplus/Deficit attributable to Joint Venture [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (45 ,'Share of Surplus/Deficit attributable to Minorities [Expenditure]'," +
                            "\t\t\t\t\t\t'5200 - Share of Surplus/Deficit attributable to Minorities [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (46 ,'Statutory Payments other than Income Taxes [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t'5300 - Statutory Payments other than Income Taxes [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (47 ,'Transfers and Subsidies [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t'5400 - Transfers and Subsidies [Expenditure]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (48 ,'Discontinued Operations and Disposals of Non-current Assets [Gains and Losses]'," +
                            "\t\t\t'5500 - Discontinued Operations and Disposals of Non-current Assets [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (49 ,'Disposal of Fixed and Intangible Assets [Gains and Losses]'," +
                            "\t\t\t\t\t\t\t\t'6000 - Disposal of Fixed and Intangible Assets [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (50 ,'Fair Value Adjustment [Gains and Losses]' ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'6100 - Fair Value Adjustment [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (51 ,'Foreign Exchange [Gains and Losses]' ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'6200 - Foreign Exchange [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (52 ,'Impairment Loss [Gains and Losses]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'6300 - Impairment Loss [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (53 ,'Inventory [Gains and Losses]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'6400 - Inventory [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (54 ,'Reversal of Impairment Loss [Gains and Losses]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'6500 - Reversal of Impairment Loss [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (55 ,'Water Losses [Gains and Losses]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'6600 - Water Losses [Gains and Losses]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (56 ,'Bank Overdraft [Liabilities - Current Liabilities]' ," +
                            "\t\t\t\t\t\t\t\t\t\t'9100 - Bank Overdraft [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (57 ,'Consumer Deposits [Liabilities - Current Liabilities]'," +
                            "\t\t\t\t\t\t\t\t\t'9200 - Consumer Deposits [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (58 ,'Deferred Tax Liabilities [Liabilities - Current Liabilities]'," +
                            "\t\t\t\t\t\t\t\t'9310 - Deferred Tax Liabilities [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (59 ,'Defined Benefit Obligations [Liabilities - Current Liabilities]'," +
                            "\t\t\t\t\t\t\t'9320 - Defined Benefit Obligations [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (60 ,'Financial Liabilities [Liabilities - Current Liabilities]' ," +
                            "\t\t\t\t\t\t\t\t'9330 - Financial Liabilities [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (61 ,'Income Tax Payable [Liabilities - Current Liabilities]' ," +
                            "\t\t\t\t\t\t\t\t\t'9340 - Income Tax Payable [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (62 ,'Intercompany/Parent-subsidiary Transactions [Liabilities - Current Liabilities]'," +
                            "\t\t\t'9350 - Intercompany/Parent-subsidiary Transactions [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (63 ,'Output VAT [Liabilities - Current Liabilities]'  ," +
                            "\t\t\t\t\t\t\t\t\t\t\t'9750 - Output VAT [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (64 ,'Output VAT:  Provision for Doubtful Debt Impairment [Liabilities - Current Liabilities]'," +
                            "\t'9760 - Output VAT:  Provision for Doubtful Debt Impairment [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (65 ,'Provision and Impairment [Liabilities - Current Liabilities]'  ," +
                            "\t\t\t\t\t\t\t'9600 - Provision and Impairment [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (66 ,'Trade and Other Payable Exchange Transactions [Liabilities - Current Liabilities]' ," +
                            "\t\t'9710 - Trade and Other Payable Exchange Transactions [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (67 ,'Trade and Other Payable Non-exchange Transactions [Liabilities - Current Liabilities]'  ," +
                            "\t'9720 - Trade and Other Payable Non-exchange Transactions [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (68 ,'VAT Credit:  Output Accrual [Liabilities - Current Liabilities]' ," +
                            "\t\t\t\t\t\t\t'9730 - VAT Credit:  Output Accrual [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (69 ,'VAT Payable (Control) [Liabilities - Current Liabilities]' ," +
                            "\t\t\t\t\t\t\t\t'9740 - VAT Payable (Control) [Liabilities - Current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (70 ,'Deferred Tax Liabilities [Liabilities - Non-current Liabilities]' ," +
                            "\t\t\t\t\t\t'9820 - Deferred Tax Liabilities [Liabilities - Non-current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (71 ,'Defined Benefit Obligations [Liabilities - Non-current Liabilities]' ," +
                            "\t\t\t\t\t\t'9840 - Defined Benefit Obligations [Liabilities - Non-current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (72 ,'Financial Liabilities [Liabilities - Non-current Liabilities]'  ," +
                            "\t\t\t\t\t\t\t'9860 - Financial Liabilities [Liabilities - Non-current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (73 ,'Provision and Impairment [Liabilities - Non-current Liabilities]' ," +
                            "\t\t\t\t\t\t'9880 - Provision and Impairment [Liabilities - Non-current Liabilities]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (11 ,'Accumulated Surplus/(Deficit) [Net Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'9910 - Accumulated Surplus/(Deficit) [Net Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (74 ,'Equity [Net Assets]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'9920 - Equity [Net Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (75 ,'Non-controlling Interest [Net Assets]'  ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t'9930 - Non-controlling Interest [Net Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (76 ,'Reserves and Funds [Net Assets]' ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'9940 - Reserves and Funds [Net Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (77 ,'Share Premium [Net Assets]'  ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'9950 - Share Premium [Net Assets]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (78 ,'Default [Revenue]' ," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'0100 - Default [Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (79 ,'Discontinued Operations [Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'0200 - Discontinued Operations [Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (80 ,'Agency Services [Revenue - Exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'1000 - Agency Services [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (81 ,'Intercompany/Parent-subsidiary Transactions [Revenue - Exchange Revenue]' ," +
                            "\t\t\t\t'1020 - Intercompany/Parent-subsidiary Transactions [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (82 ,'Interest, Dividend and Rent on Land [Revenue - Exchange Revenue]' ," +
                            "\t\t\t\t\t\t'1100 - Interest, Dividend and Rent on Land [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (83 ,'Licences or Permits [Revenue - Exchange Revenue]' ," +
                            "\t\t\t\t\t\t\t\t\t\t'1200 - Licences or Permits [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (84 ,'Operational Revenue [Revenue - Exchange Revenue]' ," +
                            "\t\t\t\t\t\t\t\t\t\t'1300 - Operational Revenue [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (85 ,'Rental from Fixed Assets [Revenue - Exchange Revenue]' ," +
                            "\t\t\t\t\t\t\t\t\t'1400 - Rental from Fixed Assets [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (86 ,'Sales of Goods and Rendering of Services [Revenue - Exchange Revenue]'," +
                            "\t\t\t\t\t'1500 - Sales of Goods and Rendering of Services [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (87 ,'Service Charges [Revenue - Exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t'1600 - Service Charges [Revenue - Exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (88 ,'Fines, Penalties and Forfeits [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t'2100 - Fines, Penalties and Forfeits [Revenue - Non-exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (89 ,'Interest, Dividend and Rent on Land [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t'2200 - Interest, Dividend and Rent on Land [Revenue - Non-exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (90 ,'Licences or Permits [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t'2300 - Licences or Permits [Revenue - Non-exchange Revenue');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (91 ,'Property Rates [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t'2400 - Property Rates [Revenue - Non-exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (92 ,'Surcharges and Taxes [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t'2500 - Surcharges and Taxes [Revenue - Non-exchange Revenue]');\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (93 ,'Transfers and Subsidies [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t'3000 - Transfers and Subsidies [Revenue - Non-exchange Revenue]');\r\n" +
                            "--6.2\tnew type...\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (94 ,'Surplus / Deficit [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t'5600 - Surplus / Deficit [Expenditure]');\r\n" +
                            "--Switch the 36 ID to a new ID\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (95 ,'Employee Related Cost [Expenditure]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'4900 - Employee Related Cost [Expenditure]');\r\n" +
                            "--6.3\tnew type...\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (96 ,'Property Rates by Usage [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'3100 - Property Rates by Usage [Revenue - Non-exchange Revenue]');\t\t\r\n" +
                            "INSERT INTO [_as_DORDERA_FullAccountType] ([ID], [FullATName],[FullATNameWithNumbers]) VALUES (97 ,'Service Charges [Revenue - Non-exchange Revenue]'," +
                            "\t\t\t\t\t\t\t\t\t\t\t\t\t\t'3200 - Service Charges [Revenue - Non-exchange Revenue]');\t\t\r\n" +
                            "\r\n" +
                            "UPDATE [_as_DORDERA_FullAccountType] set clipped50 = Left([FullATName],50)\r\n" +
                            "UPDATE [_as_DORDERA_FullAccountType] set Clipped50WithNumbers = Left([FullATNameWithNumbers],50)\r\n" +
                            "\r\n" +
                            "IF(Select COUNT(*) from _etblGLAccountTypes  where cAccountTypeDescription  in('Surplus / Deficit [Expenditure]','5600 - Surplus / Deficit [Expenditure]')) = 0 BEGIN\r\n" +
                            "\tDELETE FROM _etblGLAccountTypes where idGLAccountType = 94\r\n" +
                            "\tINSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)\r\n" +
                            "\t\tValues(94,'Surplus / Deficit [Expenditure]',0,1,2,27,0)\r\n" +
                            "END\r\n" +
                            "\r\n" +
                            "IF(Select COUNT(*) from _etblGLAccountTypes  where idGLAccountType=94 AND  cAccountTypeDescription  = 'Surplus / Deficit [Expenditure]') = 1 BEGIN\r\n" +
                            "\t--DELETE THE AT on row 36. (Reserved AT for something...)\r\n" +
                            "\tDELETE FROM _etblGLAccountTypes where idGLAccountType = 36\r\n" +
                            "\tDELETE FROM _etblGLAccountTypes where idGLAccountType = 95\r\n" +
                            "\tINSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)\r\n" +
                            "\t\tValues(95,'4900 - Employee Related Cost [Expenditure]',0,1,2,27,0)\r\n" +
                            "END\r\n" +
                            " \r\n" +
                            "\r\n" +
                            " IF(Select COUNT(*) from _etblGLAccountTypes  where idGLAccountType=96 AND  cAccountTypeDescription  = LEFT('3100 - Property Rates by Usage [Revenue - Non-exchange Revenue]',50)) = 0 BEGIN\r\n" +
                            "\t\r\n" +
                            "\tINSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)\r\n" +
                            "\t\tValues(96,LEFT('3100 - Property Rates by Usage [Revenue - Non-exchange Revenue]',50),0,0,1,16,0)\r\n" +
                            "\tINSERT INTO _etblGLAccountTypes (idGLAccountType,cAccountTypeDescription,bIsBalanceSheet,bIsDebit,iReportingGroup,iReportingGroupSort,bDualPrinting)\r\n" +
                            "\t\tValues(97,LEFT('3200 - Service Charges [Revenue - Non-exchange Revenue]',50),0,0,1,17,0)\r\n" +
                            "END\r\n" +
                            "\r\n" +
                            " --CHECK IF THE NUMBERS ARE ADDED TO THE AT's:\r\n" +
                            "\r\n" +
                            " IF(Select COUNT(*) from _etblGLAccountTypes  where idGLAccountType =  95 AND cAccountTypeDescription = '4900 - Employee Related Cost [Expenditure]'   )= 1 BEGIN\r\n" +
                            "\t--If we are here we have the 95 added, we just need to add the numbers:\r\n" +
                            "\t\r\n" +
                            "\tUPDATE AT SET AT.cAccountTypeDescription = FT.Clipped50WithNumbers from _etblGLAccountTypes AT \r\n" +
                            "\t\tINNER JOIN [_as_DORDERA_FullAccountType] FT on FT.ID = AT.idGLAccountType\r\n" +
                            "END\r\n" +
                            "\r\n" +
                            "\r\n" +
                            "IF @SwitchSystem = 'DORDERA'\r\n" +
                            "\tBEGIN\r\n" +
                            "\t\t--6.1\r\n" +
                            "\t\tIF @SwitchToVersion = 'SCOA_V6_1' BEGIN\r\n" +
                            "\t\t\tUPDATE AE \r\n" +
                            "\t\t\t\t\tSET AE.AccountType = NewATLink.AccountTypeID\r\n" +
                            "\t\t\t\t\t,AE.AccountTypeDescription = NewATLink.FullATName\r\n" +
                            "\r\n" +
                            "\t\t\t\tFROM _as_DORDERA_AccountExtension AE\r\n" +
                            "\t\t\t\tLEFT JOIN (\r\n" +
                            "\t\t\tSELECT AT.ID  as AccountTypeID,\r\n" +
                            "\t\t\t\t*\r\n" +
                            "\t\t\tFROM(\r\n" +
                            "\t\t\tSELECT\r\n" +
                            "\t\t\t\t\t\t\t\tAE.ID as AccountID\r\n" +
                            "\t\t\t\t\t\t\t\t,CASE WHEN SCOA.SCOAfile = 'ITEM AL' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tEND\t\t\t\t\t\t\t\r\n" +
                            "\t\t\t\t\t\t\t\t\tWHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tEND\t\r\n" +
                            "\t\t\t\t\t\t\t\t\tELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND AS AFSCat\r\n" +
                            "\r\n" +
                            "\t\t\t\t FROM _as_DORDERA_AccountExtension AE\r\n" +
                            "\t\t\tLEFT JOIN _as_DORDERA_SegmentModel S1 on S1.ID = AE.SegmentModel1Id\r\n" +
                            "\t\t\tLEFT JOIN [SCOA].[dbo].[SCOA_V6_1] SCOA on SCOA.SCOAId = S1.NodeGuid) NewATLink\r\n" +
                            "\t\t\tLEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat\r\n" +
                            "\t\t\t) NewATLink on NewATLink.AccountID = AE.ID\r\n" +
                            "\t\t\tWHERE AE.scoaversion =1 AND NewATLink.AccountTypeID IS NOT NULL\r\n" +
                            "\t\tEND--6.1 DORDERA\r\n" +
                            "\t\t\r\n" +
                            "\t\tIF @SwitchToVersion = 'SCOA_V6_2' BEGIN\r\n" +
                            "\t\tUPDATE AE \r\n" +
                            "\t\t\t\tSET AE.AccountType = NewATLink.AccountTypeID\r\n" +
                            "\t\t\t\t,AE.AccountTypeDescription = NewATLink.FullATName\r\n" +
                            "\r\n" +
                            "\t\t\tFROM _as_DORDERA_AccountExtension AE\r\n" +
                            "\t\t\tLEFT JOIN (\r\n" +
                            "\t\tSELECT AT.ID  as AccountTypeID,\r\n" +
                            "\t\t\t*\r\n" +
                            "\t\tFROM(\r\n" +
                            "\t\tSELECT\r\n" +
                            "\t\t\t\t\t\t\tAE.ID as AccountID\r\n" +
                            "\t\t\t\t\t\t\t,CASE WHEN SCOA.AccountNumberPrefix in ('IL','IA') THEN\r\n" +
                            "\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\t\t\t\t\t\t\r\n" +
                            "\t\t\t\t\t\t\t\tWHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\r\n" +
                            "\t\t\t\t\t\t\t\tELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\tSCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'\r\n" +
                            "\t\t\t\t\t\t\t\tEND AS AFSCat\r\n" +
                            "\r\n" +
                            "\t\t\t FROM _as_DORDERA_AccountExtension AE\r\n" +
                            "\t\tLEFT JOIN _as_DORDERA_SegmentModel S1 on S1.ID = AE.SegmentModel1Id\r\n" +
                            "\t\tLEFT JOIN [SCOA].[dbo].[SCOA_V6_2] SCOA on SCOA.SCOAId = S1.NodeGuid) NewATLink\r\n" +
                            "\t\tLEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat\r\n" +
                            "\t\t) NewATLink on NewATLink.AccountID = AE.ID\r\n" +
                            "\t\tWHERE AE.scoaversion =2 AND NewATLink.AccountTypeID IS NOT NULL\r\n" +
                            "\t\tEND --6.2 -dordera\r\n" +
                            "\r\n" +
                            "\t\tIF @SwitchToVersion = 'SCOA_V6_3' BEGIN\r\n" +
                            "\t\tUPDATE AE \r\n" +
                            "\t\t\t\tSET AE.AccountType = NewATLink.AccountTypeID\r\n" +
                            "\t\t\t\t,AE.AccountTypeDescription = NewATLink.FullATName\r\n" +
                            "\r\n" +
                            "\t\t\tFROM _as_DORDERA_AccountExtension AE\r\n" +
                            "\t\t\tLEFT JOIN (\r\n" +
                            "\t\tSELECT AT.ID  as AccountTypeID,\r\n" +
                            "\t\t\t*\r\n" +
                            "\t\tFROM(\r\n" +
                            "\t\tSELECT\r\n" +
                            "\t\t\t\t\t\t\tAE.ID as AccountID\r\n" +
                            "\t\t\t\t\t\t\t,CASE WHEN SCOA.AccountNumberPrefix in ('IL','IA') THEN\r\n" +
                            "\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\t\t\t\t\t\t\r\n" +
                            "\t\t\t\t\t\t\t\tWHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\r\n" +
                            "\t\t\t\t\t\t\t\tELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\tSCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'\r\n" +
                            "\t\t\t\t\t\t\t\tEND AS AFSCat\r\n" +
                            "\r\n" +
                            "\t\t\t FROM _as_DORDERA_AccountExtension AE\r\n" +
                            "\t\tLEFT JOIN _as_DORDERA_SegmentModel S1 on S1.ID = AE.SegmentModel1Id\r\n" +
                            "\t\tLEFT JOIN [SCOA].[dbo].[SCOA_V6_3] SCOA on SCOA.SCOAId = S1.NodeGuid) NewATLink\r\n" +
                            "\t\tLEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat\r\n" +
                            "\t\t) NewATLink on NewATLink.AccountID = AE.ID\r\n" +
                            "\t\tWHERE AE.scoaversion =3 AND NewATLink.AccountTypeID IS NOT NULL\r\n" +
                            "\t\tEND --6.3 -dordera\r\n" +
                            "\tEND --DORDERA\r\n" +
                            "\r\n" +
                            "\r\n" +
                            "\t\r\n" +
                            "\r\n" +
                            "\r\n" +
                            "IF @SwitchSystem = 'Sage'\r\n" +
                            "\tBEGIN\r\n" +
                            "\r\n" +
                            "\t--6.1\r\n" +
                            "\t\tIF @SwitchToVersion = 'SCOA_V6_1' BEGIN\r\n" +
                            "\t\t\tUPDATE AE \r\n" +
                            "\t\t\t\t\tSET AE.iAccountType = NewATLink.AccountTypeID\r\n" +
                            "\t\t\t\tFROM Accounts AE\r\n" +
                            "\t\t\t\tLEFT JOIN (\r\n" +
                            "\t\t\tSELECT AT.ID  as AccountTypeID,\r\n" +
                            "\t\t\t\t*\r\n" +
                            "\t\t\tFROM(\r\n" +
                            "\t\t\tSELECT\r\n" +
                            "\t\t\t\t\t\t\t\t AE.AccountLink as AccountID\r\n" +
                            "\t\t\t\t\t\t\t\t,CASE WHEN SCOA.SCOAfile = 'ITEM AL' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tEND\t\t\t\t\t\t\t\r\n" +
                            "\t\t\t\t\t\t\t\t\tWHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tEND\t\r\n" +
                            "\t\t\t\t\t\t\t\t\tELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND AS AFSCat\r\n" +
                            "\r\n" +
                            "\t\t\t\t FROM Accounts AE\r\n" +
                            "\t\t\tLEFT JOIN _etblglsegment S1 on S1.idSegment = AE.iGLSegment1ID\r\n" +
                            "\t\t\tLEFT JOIN [SCOA].[dbo].[SCOA_V6_1] SCOA on SCOA.SCOAId = cast( COALESCE(S1.ucGLSGUID,'00000000-0000-0000-0000-000000000000') as uniqueidentifier)) NewATLink\r\n" +
                            "\t\t\tLEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat\r\n" +
                            "\t\t\t) NewATLink on NewATLink.AccountID = AE.AccountLink\r\n" +
                            "\t\t\tWHERE AE.uiSCOAVersion = 1 AND NewATLink.AccountTypeID IS NOT NULL\r\n" +
                            "\t\tEND--6.1 -Sage\r\n" +
                            "\t\t\r\n" +
                            "\t\tIF @SwitchToVersion = 'SCOA_V6_2' BEGIN--6.2\r\n" +
                            "\t\tUPDATE AE \r\n" +
                            "\t\t\t\tSET AE.iAccountType = NewATLink.AccountTypeID\r\n" +
                            "\r\n" +
                            "\t\t\tFROM Accounts AE\r\n" +
                            "\t\t\tLEFT JOIN (\r\n" +
                            "\t\tSELECT AT.ID  as AccountTypeID,\r\n" +
                            "\t\t\t*\r\n" +
                            "\t\tFROM(\r\n" +
                            "\t\tSELECT\r\n" +
                            "\t\t\t\t\t\t\tAE.AccountLink as AccountID\r\n" +
                            "\t\t\t\t\t\t\t,CASE WHEN SCOA.AccountNumberPrefix in ('IL','IA') THEN\r\n" +
                            "\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\t\t\t\t\t\t\r\n" +
                            "\t\t\t\t\t\t\t\tWHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\r\n" +
                            "\t\t\t\t\t\t\t\tELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\tSCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'\r\n" +
                            "\t\t\t\t\t\t\t\tEND AS AFSCat\r\n" +
                            "\r\n" +
                            "\t\t\t FROM Accounts AE\r\n" +
                            "\t\tLEFT JOIN _etblGLSegment S1 on S1.idSegment = AE.iGLSegment1ID\r\n" +
                            "\t\tLEFT JOIN [SCOA].[dbo].[SCOA_V6_2] SCOA on SCOA.SCOAId = cast( COALESCE(S1.ucGLSGUID,'00000000-0000-0000-0000-000000000000') as uniqueidentifier)) NewATLink\r\n" +
                            "\t\tLEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat\r\n" +
                            "\t\t) NewATLink on NewATLink.AccountID = AE.accountlink\r\n" +
                            "\t\tWHERE AE.uiSCOAVersion = 2 AND NewATLink.AccountTypeID IS NOT NULL\r\n" +
                            "\t\tEND --6.2 -  Sage\r\n" +
                            "\r\n" +
                            "\t\tIF @SwitchToVersion = 'SCOA_V6_3' BEGIN--6.3\r\n" +
                            "\t\r\n" +
                            "\t\tUPDATE AE \r\n" +
                            "\t\t\t\tSET AE.iAccountType = NewATLink.AccountTypeID\r\n" +
                            "\r\n" +
                            "\t\t\tFROM Accounts AE\r\n" +
                            "\t\t\tLEFT JOIN (\r\n" +
                            "\t\tSELECT AT.ID  as AccountTypeID,\r\n" +
                            "\t\t\t*\r\n" +
                            "\t\tFROM(\r\n" +
                            "\t\tSELECT\r\n" +
                            "\t\t\t\t\t\t\tAE.AccountLink as AccountID\r\n" +
                            "\t\t\t\t\t\t\t,CASE WHEN SCOA.AccountNumberPrefix in ('IL','IA') THEN\r\n" +
                            "\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\t\t\t\t\t\t\r\n" +
                            "\t\t\t\t\t\t\t\tWHEN  (SCOA.ShortDesc1 = 'Non-exchange Revenue' or SCOA.ShortDesc1 = 'Exchange Revenue') THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\tCASE WHEN SCOA.ShortDesc2 <> '' THEN\r\n" +
                            "\t\t\t\t\t\t\t\t\t\tSCOA.ShortDesc2 +' ['+SCOA.ShortDesc0+' - '+SCOA.ShortDesc1+ ']'\r\n" +
                            "\t\t\t\t\t\t\t\t\t ELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\t\t''\r\n" +
                            "\t\t\t\t\t\t\t\t\tEND\t\r\n" +
                            "\t\t\t\t\t\t\t\tELSE\r\n" +
                            "\t\t\t\t\t\t\t\t\tSCOA.ShortDesc1 +' ['+SCOA.ShortDesc0+']'\r\n" +
                            "\t\t\t\t\t\t\t\tEND AS AFSCat\r\n" +
                            "\r\n" +
                            "\t\t\t FROM Accounts AE\r\n" +
                            "\t\tLEFT JOIN _etblGLSegment S1 on S1.idSegment = AE.iGLSegment1ID\r\n" +
                            "\t\tLEFT JOIN [SCOA].[dbo].[SCOA_V6_3] SCOA on SCOA.SCOAId = cast( COALESCE(S1.ucGLSGUID,'00000000-0000-0000-0000-000000000000') as uniqueidentifier)) NewATLink\r\n" +
                            "\t\tLEFT JOIN _as_DORDERA_FullAccountType AT on AT.FullATName = NewATLink.AFSCat\r\n" +
                            "\t\t) NewATLink on NewATLink.AccountID = AE.accountlink\r\n" +
                            "\t\tWHERE AE.uiSCOAVersion = 3 AND NewATLink.AccountTypeID IS NOT NULL\r\n" +
                            "\t\tEND --6.3 -  Sage\r\n" +
                            "\r\n" +
                            "\t\t----UPDATE SAGE\r\n" +
                            "\t\t--Update A\r\n" +
                            "\t\t--\tSet A.iAccountType = Ae.AccountType\r\n" +
                            "\t\t--FROM Accounts A\r\n" +
                            "\t\t--LEFT JOIN _as_DORDERA_AccountExtension AE on AE.AccountId = A.AccountLink \r\n" +
                            "\t\t--WHERE AE.ID IS NOT NULL\r\n" +
                            "\r\n" +
                            "\r\n" +
                            "\r\n" +
                            "\t\t--UPDATE Relations in Sage\r\n" +
                            "\r\n" +
                            "\t\tUPDATE _etblBudgets SET _etblBudgets_iBranchID = A.Accounts_iBranchID, iBudgetAccountType = A.iAccountType\r\n" +
                            "\t\t\tFROM _etblBudgets LEFT JOIN Accounts A ON _etblBudgets.iBudgetAccountID = A.AccountLink\r\n" +
                            "\t\t\tWHERE A.AccountLink is not null\r\n" +
                            "\r\n" +
                            "\t\t\t--BUDGETS PREV:\r\n" +
                            "\t\tUPDATE _etblBudgetsPrev SET _etblBudgetsPrev_iBranchID = A.Accounts_iBranchID, iBudgetPrevAccountType = A.iAccountType\r\n" +
                            "\t\t\tFROM _etblBudgetsPrev LEFT JOIN Accounts A ON _etblBudgetsPrev.iBudgetPrevAccountID = A.AccountLink\r\n" +
                            "\t\t\tWHERE A.AccountLink is not null\r\n" +
                            "\t\t\t--Account Balances:\r\n" +
                            "\t\tUPDATE _etblAccBlnc SET _etblAccBlnc_iBranchID = A.Accounts_iBranchID, iAccBlncAccountType = A.iAccountType\r\n" +
                            "\t\t\tFROM _etblAccBlnc LEFT JOIN Accounts A ON _etblAccBlnc.iAccBlncAccountID = A.AccountLink\r\n" +
                            "\t\t\tWHERE A.AccountLink is not null\r\n" +
                            "\t\t\t--Account Balances PREV:\r\n" +
                            "\t\tUPDATE _etblAccPrev SET _etblAccPrev_iBranchID = A.Accounts_iBranchID, iAccPrevAccountType = A.iAccountType\r\n" +
                            "\t\t\tFROM _etblAccPrev LEFT JOIN Accounts A ON _etblAccPrev.iAccPrevAccountID = A.AccountLink\r\n" +
                            "\t\t\tWHERE A.AccountLink is not null\r\n" +
                            "\tEND\r\n" +
                            "\t\r\n" +
                            "END";
            }
        }
        #endregion
    }
}
