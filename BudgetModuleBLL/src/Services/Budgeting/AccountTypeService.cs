/*
 * Manages the account type classification for the budgeting module through the given core's
 * database access. InitializeAccountTypeTable runs a one-off script that creates and seeds
 * _as_DORDERA_FullAccountType. GetAccountTypes reads id and description pairs from a different
 * table, _etblGLAccountTypes. The static UpdateAccountTypes checks a system name and hands it,
 * with the configured SCOA table name, to a stored procedure. The instance methods share the Core
 * field, while the static method uses the core passed to it and a lock shared by all instances.
 * Clipped50 keeps the first 50 characters of a name, so 'Trade and other Receivables from Exchange
 * Transactions [Assets - Current Assets]' becomes 'Trade and other Receivables from Exchange
 * Transact'.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Lordenix;
using ElriDex.Models.Exceptions;
using BudgetModule.BLL.Models.Budgeting;

namespace BudgetModule.BLL.Services.Budgeting
{
    /// <summary>
    /// Reads and maintains the account type classification used by the budgeting module. It works
    /// through the database access of the LordenixCore it is given.
    /// </summary>
    public class AccountTypeService
    {
        #region 9.2 Transaction Classification
        /// <summary>
        /// Set once by the constructor and read by InitializeAccountTypeTable and GetAccountTypes.
        /// UpdateAccountTypes is static, never touches this field and uses its own core argument
        /// instead.
        /// </summary>
        private readonly LordenixCore Core;
        /// <summary>
        /// Because it is static, one lock object serves every instance and thread in the process.
        /// It only serializes UpdateAccountTypes calls against each other.
        /// InitializeAccountTypeTable and GetAccountTypes run without it, and it has no effect on
        /// other processes that share the database.
        /// </summary>
        private static readonly object updateLock = new object();

        /// <summary>
        /// The core is stored without a null check. A null core therefore only shows up as a
        /// NullReferenceException when an instance method first reaches Core.Database.
        /// </summary>
        public AccountTypeService(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Create and populate the account type table for DORDERA.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void InitializeAccountTypeTable()
        {
            // The script only creates and seeds _as_DORDERA_FullAccountType when the table does not
            // exist yet. A second run changes nothing, even if rows were later deleted or edited.
            // Seeded IDs run 1 to 94, but ID 11 is inserted among the Net Assets rows rather than
            // in numeric order. Clipped50 is filled only by the final LEFT(FullATName, 50) update,
            // after all inserts. Any row added later outside this script keeps a NULL Clipped50
            // unless that update is repeated.
            Core.Database.Run(CreateAndPopulateQuery);
        }

        /// <summary>
        /// Get all of the account types.
        /// </summary>
        /// <returns>A data table of key-value pairs as AccountTypeNumber = AccountTypeName</returns>
        public DataTable GetAccountTypes()
        {
            // The query has no WHERE or ORDER BY, so every row comes back in whatever order the
            // server chooses. The result has two columns, idGLAccountType then
            // cAccountTypeDescription. They come from _etblGLAccountTypes, not from the
            // _as_DORDERA_FullAccountType rows seeded by InitializeAccountTypeTable.
            return Core.Database.FillTable("select idGLAccountType, cAccountTypeDescription from _etblGLAccountTypes");
        }
        #endregion

        #region Support Methods
        /// <summary>
        /// Update the account types to match the current SCOA
        /// </summary>
        /// <param name="core">Core used for making the database call</param>
        /// <param name="system">DORDERA or Sage; passed to the update procedure as the system to switch</param>
        public static void UpdateAccountTypes(LordenixCore core, string system)
        {
            // The check is an exact, case-sensitive match, so "dordera" or "Sage " are rejected. A
            // null system also fails here and yields a message starting with a blank name.
            // Validation happens before taking the lock, so rejected calls never wait on it.
            if (system != "DORDERA" && system != "Sage")
                throw new ValidationException($"{system} is not a valid system configuration");
            // The version lookup runs inside the same batch as the procedure call, so it always
            // reflects the current CurrentDorderaSCOAVersionId setting. If that setting is missing,
            // or no version row matches it, the scalar subquery gives NULL and @SwitchToVersion is
            // passed as NULL. The varchar(30) variable silently truncates a longer ScoaTableName.
            lock (updateLock)
                core.Database.Run(
                    @"DECLARE @ScoaTableName varchar(30) = ( SELECT ScoaTableName FROM [SCOA].dbo._as_SCOA_ScoaVersions WHERE InternalVersion = (
	SELECT Value from _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentDorderaSCOAVersionId'
) )

EXEC _as_DORDERA_UpdateAccountTypes @SwitchToVersion = @ScoaTableName, @SwitchSystem = @System",
                    new Dictionary<string, object> { { "@System", system } });
        }
        /// <summary>
        /// Equivalent to a SQL script file which creates and populates the Account Types by GFR version
        /// </summary>
        private string CreateAndPopulateQuery => @"If NOT Exists (Select [Name] from sysobjects where xType = 'U' and [Name] = '_as_DORDERA_FullAccountType')
BEGIN
	Create Table _as_DORDERA_FullAccountType
		(
		ID bigint,
		FullATName varchar(max),
		Clipped50 varchar(50)
		)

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
END";
        #endregion
    }
}
