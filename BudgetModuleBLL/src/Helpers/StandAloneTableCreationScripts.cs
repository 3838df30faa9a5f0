/*
 * Builds the SQL Server schema for nine tables, most with seed rows and default constraints, and
 * hands all of it to the injected core's database layer in a single call. The constructor only
 * stores the core. CreateStandAloneTables maps each table name to the T-SQL text returned by one
 * of the expression-bodied properties in the Creation Scripts region, then passes that map to
 * CheckAndCreateDatabaseTables. Each property returns a fixed string literal, so reading it has no
 * side effects, and nothing here touches the database except that one call. The called method
 * decides which scripts run and in what order; one script also alters a table built by another
 * script.
 */
using Lordenix;
using BudgetModule.BLL.Helpers;
using System.Collections.Generic;

namespace BudgetModule.BLL.Helpers
{
    /// <summary>
    /// Has no state besides the core reference, so an instance can be reused for several calls to
    /// CreateStandAloneTables. Every script comes from a property returning a constant literal.
    /// Editing a table means editing only its property text and, if the name changes, its key in
    /// the map.
    /// </summary>
    public class StandAloneTableCreationScripts
    {
        /// <summary>
        /// Set once in the constructor and read only in CreateStandAloneTables, where its Database
        /// member receives the table map. Because it is readonly, the database target cannot be
        /// swapped after construction, so all scripts from one instance go to the same core.
        /// </summary>
        private readonly LordenixCore Core;
        /// <summary>
        /// Stores the core without a null check. A null argument is accepted here and only fails,
        /// with a NullReferenceException, when CreateStandAloneTables dereferences Core.Database.
        /// No script text is built or sent at construction time.
        /// </summary>
        public StandAloneTableCreationScripts(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Builds a fresh map of table name to creation script on each call and passes it on
        /// unchanged. This class does not check whether a table already exists. Calling the method
        /// twice sends the same nine scripts twice, and what happens then depends entirely on
        /// CheckAndCreateDatabaseTables. Nothing is returned, and any failure surfaces as whatever
        /// that method throws.
        /// </summary>
        public void CreateStandAloneTables()
        {
            // Keys must be unique: a collection initializer calls Add for each pair, so a repeated
            // table name would throw ArgumentException before any script reaches the database.
            // Each key must also match the table that its script's CREATE TABLE statement names,
            // for example "_etblPeriod" with PeriodTable. No foreign keys are declared in any
            // script, so the order of entries only matters for the segment-setup script, which
            // also alters _etblGLAccountTypes. To add a table, add a property in the region below
            // and a matching pair here.
            var tablesToCreate = new Dictionary<string, string>()
            {
                {"_etblBudgets",BudgetTable},
                {"_etblGLAccountTypes",AccountTypesTable},
                {"_etblGLReportCategory",ReportCategoryTable},
                {"_etblGLSegment",SegmentTable},
                {"_etblGLSegmentSetup",SegmentSetupTable},
                {"_etblPeriod",PeriodTable},
                {"_etblPeriodYear",PeriodYearTable},
                {"Accounts",AccountsTable},
                {"Entities",EntitiesTable}
            };
            // This is the only place the scripts leave this class. Which tables are created, and
            // whether existing ones are skipped, is decided by the core's database layer. If the
            // call throws partway, some tables may already exist, because each script creates its
            // own table independently.
            Core.Database.CheckAndCreateDatabaseTables(tablesToCreate);
        }

        #region Creation Scripts

        /// <summary>
        /// Creates the budget table with an identity key, idBudgets, starting at 1 and stepping by
        /// 1, clustered as the primary key. No seed rows are inserted. Four NOT NULL float columns
        /// get default constraints of 0: fForecast and the three foreign-value columns, so an
        /// insert may omit them. The five NOT NULL int columns have no defaults and must always be
        /// supplied. The constraints are added after the CREATE TABLE in the same script, so the
        /// table must exist before they run.
        /// </summary>
        public string BudgetTable => @"CREATE TABLE [dbo].[_etblBudgets](
	[idBudgets] [int] IDENTITY(1,1) NOT NULL,
	[iBudgetAccountID] [int] NOT NULL,
	[iBudgetProjectID] [int] NOT NULL,
	[iBudgetPeriodID] [int] NOT NULL,
	[iBudgetTxBranchID] [int] NOT NULL,
	[iBudgetAccountType] [int] NOT NULL,
	[fBudget] [float] NULL,
	[fUnprocessedPOValue] [float] NULL,
	[dBudgetDTStamp] [datetime] NULL,
	[fForecast] [float] NOT NULL,
	[_etblBudgets_iBranchID] [int] NULL,
	[_etblBudgets_dCreatedDate] [datetime] NULL,
	[_etblBudgets_dModifiedDate] [datetime] NULL,
	[_etblBudgets_iCreatedBranchID] [int] NULL,
	[_etblBudgets_iModifiedBranchID] [int] NULL,
	[_etblBudgets_iCreatedAgentID] [int] NULL,
	[_etblBudgets_iModifiedAgentID] [int] NULL,
	[_etblBudgets_iChangeSetID] [int] NULL,
	[_etblBudgets_Checksum] [binary](20) NULL,
	[fBudgetForeign] [float] NOT NULL,
	[fUnprocessedPOValueForeign] [float] NOT NULL,
	[fForecastForeign] [float] NOT NULL,
 CONSTRAINT [PK__etblBudgets] PRIMARY KEY CLUSTERED 
(
	[idBudgets] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]


ALTER TABLE [dbo].[_etblBudgets] ADD  CONSTRAINT [DF__etblBudgets_fForecast]  DEFAULT ((0)) FOR [fForecast]

ALTER TABLE [dbo].[_etblBudgets] ADD  CONSTRAINT [DF__etblBudgets_fBudgetForeign]  DEFAULT ((0)) FOR [fBudgetForeign]

ALTER TABLE [dbo].[_etblBudgets] ADD  CONSTRAINT [DF__etblBudgets_fUnprocessedPOValueForeign]  DEFAULT ((0)) FOR [fUnprocessedPOValueForeign]

ALTER TABLE [dbo].[_etblBudgets] ADD  CONSTRAINT [DF__etblBudgets_fForecastForeign]  DEFAULT ((0)) FOR [fForecastForeign]

";

        /// <summary>
        /// Creates the account-type table with a plain int key, not an identity, so the seed rows
        /// supply idGLAccountType 1 through 36 directly, and any later insert must supply its own
        /// unused id. For example, row 4 has bIsBalanceSheet 0, bIsDebit 0, iReportingGroup 2 and
        /// iReportingGroupSort 1. The pair of group and sort is not unique: ids 8 and 9 both have
        /// group 1 and sort 1. The audit and checksum columns are NULL in every seed row. The
        /// default constraints for this table are not declared here; they are in
        /// SegmentSetupTable's script.
        /// </summary>
        public string AccountTypesTable => @"CREATE TABLE [dbo].[_etblGLAccountTypes](
	[idGLAccountType] [int] NOT NULL,
	[cAccountTypeDescription] [varchar](100) NOT NULL,
	[bIsBalanceSheet] [bit] NOT NULL,
	[bIsDebit] [bit] NOT NULL,
	[iReportingGroup] [int] NOT NULL,
	[iReportingGroupSort] [int] NOT NULL,
	[bDualPrinting] [bit] NOT NULL,
	[_etblGLAccountTypes_iBranchID] [int] NULL,
	[_etblGLAccountTypes_dCreatedDate] [datetime] NULL,
	[_etblGLAccountTypes_dModifiedDate] [datetime] NULL,
	[_etblGLAccountTypes_iCreatedBranchID] [int] NULL,
	[_etblGLAccountTypes_iModifiedBranchID] [int] NULL,
	[_etblGLAccountTypes_iCreatedAgentID] [int] NULL,
	[_etblGLAccountTypes_iModifiedAgentID] [int] NULL,
	[_etblGLAccountTypes_iChangeSetID] [int] NULL,
	[_etblGLAccountTypes_Checksum] [binary](20) NULL,
 CONSTRAINT [PK__etblGLAccountTypes] PRIMARY KEY CLUSTERED 
(
	[idGLAccountType] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]

INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (1, N'Cash and Cash Equivalents', 1, 1, 2, 4, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (2, N'Other Expense', 0, 1, 2, 4, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (3, N'Other Current Asset', 1, 1, 2, 3, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (4, N'Other Income', 0, 0, 2, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (5, N'Other Current Liability', 1, 0, 5, 2, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (6, N'Non Current Liability', 1, 0, 4, 2, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (7, N'Share Capital', 1, 0, 3, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (8, N'Property, Plant and Equipment', 1, 1, 1, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (9, N'Revenue', 0, 0, 1, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (10, N'Cost of Sales', 0, 1, 1, 2, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (11, N'Retained Earnings', 1, 0, 3, 3, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (12, N'Tax Expense', 0, 1, 3, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (13, N'Unallocated IS', 0, 1, 2, 4, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (14, N'Dividends Paid', 0, 1, 5, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (15, N'Dividends Received', 0, 0, 2, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (16, N'Profit/Loss on Sale of Non-Current Asset', 0, 0, 2, 1, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (17, N'Finance Cost', 0, 1, 2, 5, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (18, N'Profit/Loss On Exchange', 0, 0, 2, 1, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (19, N'Unallocated BS', 1, 1, 2, 3, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (20, N'Shareholders Loan', 1, 0, 4, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (21, N'Other Non Current Liability', 1, 0, 4, 3, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (22, N'Investments', 1, 1, 1, 5, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (23, N'Other Fixed Assets', 1, 1, 1, 8, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (24, N'Inventories', 1, 1, 2, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (25, N'Trade Receivables', 1, 1, 2, 2, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (26, N'Trade Payables', 1, 0, 5, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (27, N'Taxation Liability', 1, 0, 5, 3, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (28, N'Deferred Tax', 1, 0, 4, 4, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (29, N'Non Distributable Reserves', 1, 0, 3, 2, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (30, N'Other Non Current Asset', 1, 1, 1, 7, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (31, N'Intangible Asset', 1, 1, 1, 3, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (32, N'Other Comprehensive Income', 0, 0, 4, 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (33, N'Investment Property', 1, 1, 1, 2, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (34, N'Financial Asset', 1, 1, 1, 4, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (35, N'Distribution Cost', 0, 1, 2, 2, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLAccountTypes] ([idGLAccountType], [cAccountTypeDescription], [bIsBalanceSheet], [bIsDebit], [iReportingGroup], [iReportingGroupSort], [bDualPrinting], [_etblGLAccountTypes_iBranchID], [_etblGLAccountTypes_dCreatedDate], [_etblGLAccountTypes_dModifiedDate], [_etblGLAccountTypes_iCreatedBranchID], [_etblGLAccountTypes_iModifiedBranchID], [_etblGLAccountTypes_iCreatedAgentID], [_etblGLAccountTypes_iModifiedAgentID], [_etblGLAccountTypes_iChangeSetID], [_etblGLAccountTypes_Checksum]) VALUES (36, N'Administration Expense', 0, 1, 2, 3, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)


";

        /// <summary>
        /// Creates the report-category table with an identity key and seeds ten rows with explicit
        /// ids 1 to 10. IDENTITY_INSERT is switched on for the inserts and off at the end; SQL
        /// Server allows it on only one table per session, so the closing OFF must stay. After
        /// explicit ids up to 10, SQL Server advances the identity, so the next generated
        /// idReportCategory is 11. cCode is varchar, so codes such as '0400' keep their leading
        /// zero. Every seed row sets the branch column to 0, not NULL. FILLFACTOR 90 leaves roughly
        /// 10 percent free space on index leaf pages when the index is built.
        /// </summary>
        public string ReportCategoryTable => @"CREATE TABLE [dbo].[_etblGLReportCategory](
	[idReportCategory] [int] IDENTITY(1,1) NOT NULL,
	[cCode] [varchar](40) NOT NULL,
	[cDescription] [varchar](100) NULL,
	[_etblGLReportCategory_iBranchID] [int] NULL,
	[_etblGLReportCategory_dCreatedDate] [datetime] NULL,
	[_etblGLReportCategory_dModifiedDate] [datetime] NULL,
	[_etblGLReportCategory_iCreatedBranchID] [int] NULL,
	[_etblGLReportCategory_iModifiedBranchID] [int] NULL,
	[_etblGLReportCategory_iCreatedAgentID] [int] NULL,
	[_etblGLReportCategory_iModifiedAgentID] [int] NULL,
	[_etblGLReportCategory_iChangeSetID] [int] NULL,
	[_etblGLReportCategory_Checksum] [binary](20) NULL,
 CONSTRAINT [PK__etblGLReportCategory] PRIMARY KEY CLUSTERED 
(
	[idReportCategory] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
) ON [PRIMARY]

SET IDENTITY_INSERT [dbo].[_etblGLReportCategory] ON 

INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (1, N'4400', N'Other Expenditure', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (2, N'4200', N'Contracted Services', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (3, N'7700', N'Other Current Assets', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (4, N'9100', N'Other Current Liability', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (5, N'7000', N'Cash And Cash Equivalents', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (6, N'9660', N'Payables From Non-Exchange Transactions', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (7, N'9000', N'Payables From Exchange Transactions', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (8, N'3000', N'Employee Ralated Cost', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (9, N'3100', N'Social Contributions', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLReportCategory] ([idReportCategory], [cCode], [cDescription], [_etblGLReportCategory_iBranchID], [_etblGLReportCategory_dCreatedDate], [_etblGLReportCategory_dModifiedDate], [_etblGLReportCategory_iCreatedBranchID], [_etblGLReportCategory_iModifiedBranchID], [_etblGLReportCategory_iCreatedAgentID], [_etblGLReportCategory_iModifiedAgentID], [_etblGLReportCategory_iChangeSetID], [_etblGLReportCategory_Checksum]) VALUES (10, N'0400', N'Service Charges', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
SET IDENTITY_INSERT [dbo].[_etblGLReportCategory] OFF
";


        /// <summary>
        /// Creates the segment table with an identity key and no seed rows or default constraints.
        /// Only iSegmentNo and cCode are NOT NULL, so an insert needs just those two values. The
        /// code, guid and description columns come in matching groups of six: Project, Item,
        /// Funding, Function, RegionalID and Costing. The description columns are varchar(8000),
        /// the largest non-max varchar size. This script ends right after the CREATE TABLE, so it
        /// has no trailing statements.
        /// </summary>
        public string SegmentTable => @"CREATE TABLE [dbo].[_etblGLSegment](
	[idSegment] [int] IDENTITY(1,1) NOT NULL,
	[iSegmentNo] [int] NOT NULL,
	[cCode] [varchar](40) NOT NULL,
	[cDescription] [varchar](850) NULL,
	[iSegmentBranchID] [int] NULL,
	[_etblGLSegment_iBranchID] [int] NULL,
	[_etblGLSegment_dCreatedDate] [datetime] NULL,
	[_etblGLSegment_dModifiedDate] [datetime] NULL,
	[_etblGLSegment_iCreatedBranchID] [int] NULL,
	[_etblGLSegment_iModifiedBranchID] [int] NULL,
	[_etblGLSegment_iCreatedAgentID] [int] NULL,
	[_etblGLSegment_iModifiedAgentID] [int] NULL,
	[_etblGLSegment_iChangeSetID] [int] NULL,
	[_etblGLSegment_Checksum] [binary](20) NULL,
	[imSCOAAccountID] [int] NULL,
	[ucGLSProjectCode] [varchar](200) NULL,
	[ucGLSItemCode] [varchar](200) NULL,
	[ucGLSFundingCode] [varchar](200) NULL,
	[ucGLSFunctionCode] [varchar](200) NULL,
	[ucGLSRegionalIDCode] [varchar](200) NULL,
	[ucGLSCostingCode] [varchar](200) NULL,
	[ucGLSProjectGuid] [varchar](200) NULL,
	[ucGLSItemGuid] [varchar](200) NULL,
	[ucGLSFundingGuid] [varchar](200) NULL,
	[ucGLSFunctionGuid] [varchar](200) NULL,
	[ucGLSRegionalIDGuid] [varchar](200) NULL,
	[ucGLSCostingGuid] [varchar](200) NULL,
	[ucGLSProjectDesc] [varchar](8000) NULL,
	[ucGLSItemDesc] [varchar](8000) NULL,
	[ucGLSFundingDesc] [varchar](8000) NULL,
	[ucGLSFunctionDesc] [varchar](8000) NULL,
	[ucGLSRegionalIDDesc] [varchar](8000) NULL,
	[ucGLSCostingDesc] [varchar](8000) NULL,
	[ucGLSGUID] [varchar](50) NULL,
	[ucGLSParentGUID] [varchar](50) NULL,
	[ucGLSSCOAFile] [varchar](50) NULL,
	[ucGLSSCOAAccount] [varchar](250) NULL,
	[ucGLSSCOALevel] [varchar](50) NULL,
	[ucGLSShortDescription] [varchar](50) NULL,
	[ucGLSVATStatus] [varchar](50) NULL,
	[ucGLSBreakDownAllowed] [varchar](50) NULL,
	[ucGLSPrinciple] [varchar](255) NULL,
	[ucGLSbPostingLevel] [varchar](10) NULL,
	[ucGLSAccountNumber] [varchar](50) NULL,
	[ucGLSOldShortCode] [varchar](50) NULL,
	[ucGLSMDesc] [varchar](155) NULL,
	[ucGLSBreakDownParentGUID] [varchar](50) NULL,
 CONSTRAINT [PK__etblGLSegment] PRIMARY KEY CLUSTERED 
(
	[idSegment] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
) ON [PRIMARY]";

        /// <summary>
        /// Creates the segment-setup table and seeds idSegmentNo 0 through 9, which is ten rows
        /// with explicit keys and no identity. Rows 0 to 6 have bForceValue 1 and bInUse 1. Rows 7
        /// to 9 have both set to 0. All ten have bSegmentUsed 0 and bIsBranchSegment 0. After the
        /// seed rows, the script also adds five default constraints to _etblGLAccountTypes, so that
        /// table must already exist when this script runs. It comes before this one in the map. The
        /// defaults are added after the inserts, so they only affect later rows that omit those
        /// columns.
        /// </summary>
        public string SegmentSetupTable => @"CREATE TABLE [dbo].[_etblGLSegmentSetup](
	[idSegmentNo] [int] NOT NULL,
	[bForceValue] [bit] NOT NULL,
	[bSegmentUsed] [bit] NOT NULL,
	[cSegmentLabel] [varchar](35) NOT NULL,
	[cSegmentMask] [varchar](40) NULL,
	[bInUse] [bit] NOT NULL,
	[bIsBranchSegment] [bit] NOT NULL,
	[_etblGLSegmentSetup_iBranchID] [int] NULL,
	[_etblGLSegmentSetup_dCreatedDate] [datetime] NULL,
	[_etblGLSegmentSetup_dModifiedDate] [datetime] NULL,
	[_etblGLSegmentSetup_iCreatedBranchID] [int] NULL,
	[_etblGLSegmentSetup_iModifiedBranchID] [int] NULL,
	[_etblGLSegmentSetup_iCreatedAgentID] [int] NULL,
	[_etblGLSegmentSetup_iModifiedAgentID] [int] NULL,
	[_etblGLSegmentSetup_iChangeSetID] [int] NULL,
	[_etblGLSegmentSetup_Checksum] [binary](20) NULL,
 CONSTRAINT [PK__etblGLSegmentSetup] PRIMARY KEY CLUSTERED 
(
	[idSegmentNo] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]
) ON [PRIMARY]



INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (0, 1, 0, N'PROJECT', N'#########', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (1, 1, 0, N'ITEM', N'##########', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (2, 1, 0, N'FUND', N'#########', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (3, 1, 0, N'FUNCTION', N'#########', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (4, 1, 0, N'REGIONAL', N'#########', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (5, 1, 0, N'COST', N'#######', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (6, 1, 0, N'Municipal Standard Classification', N'####', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (7, 0, 0, N'Segment 7', N'####', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (8, 0, 0, N'Segment 8', N'####', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblGLSegmentSetup] ([idSegmentNo], [bForceValue], [bSegmentUsed], [cSegmentLabel], [cSegmentMask], [bInUse], [bIsBranchSegment], [_etblGLSegmentSetup_iBranchID], [_etblGLSegmentSetup_dCreatedDate], [_etblGLSegmentSetup_dModifiedDate], [_etblGLSegmentSetup_iCreatedBranchID], [_etblGLSegmentSetup_iModifiedBranchID], [_etblGLSegmentSetup_iCreatedAgentID], [_etblGLSegmentSetup_iModifiedAgentID], [_etblGLSegmentSetup_iChangeSetID], [_etblGLSegmentSetup_Checksum]) VALUES (9, 0, 0, N'Segment 9', N'####', 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)


ALTER TABLE [dbo].[_etblGLAccountTypes] ADD  CONSTRAINT [DF___etblGLAccountTypes_bIsBalanceSheet]  DEFAULT ((1)) FOR [bIsBalanceSheet]

ALTER TABLE [dbo].[_etblGLAccountTypes] ADD  CONSTRAINT [DF__etblGLAccountTypes_bIsDebit]  DEFAULT ((1)) FOR [bIsDebit]

ALTER TABLE [dbo].[_etblGLAccountTypes] ADD  CONSTRAINT [DF___etblGLAccountTypes_iReportingGroup]  DEFAULT ((1)) FOR [iReportingGroup]

ALTER TABLE [dbo].[_etblGLAccountTypes] ADD  CONSTRAINT [DF___etblGLAccountTypes_iReportingGroupSort]  DEFAULT ((1)) FOR [iReportingGroupSort]

ALTER TABLE [dbo].[_etblGLAccountTypes] ADD  CONSTRAINT [DF___etblGLAccountTypes_bDualPrinting]  DEFAULT ((0)) FOR [bDualPrinting]

ALTER TABLE [dbo].[_etblGLSegmentSetup] ADD  CONSTRAINT [DF__etblGLSegmentSetup_bForceValue]  DEFAULT ((0)) FOR [bForceValue]

ALTER TABLE [dbo].[_etblGLSegmentSetup] ADD  CONSTRAINT [DF__etblGLSegmentSetup_bSegmentUsed]  DEFAULT ((0)) FOR [bSegmentUsed]

ALTER TABLE [dbo].[_etblGLSegmentSetup] ADD  CONSTRAINT [DF__etblGLSegmentSetup_bInUse]  DEFAULT ((1)) FOR [bInUse]

ALTER TABLE [dbo].[_etblGLSegmentSetup] ADD  CONSTRAINT [DF__etblGLSegmentSetup_bIsBranchSegment]  DEFAULT ((0)) FOR [bIsBranchSegment]

";

        /// <summary>
        /// Creates the period table with a plain int key and seeds idPeriod 1 through 72, twelve
        /// per year. iYearID is 1 for ids 1 to 12, 2 for 13 to 24, and so on up to 6 for ids 61 to
        /// 72, matching the six idYear values seeded by PeriodYearTable. bBlocked is 1 for every
        /// period in years 1 to 4 and 0 for all of year 6. Year 5 is mixed: ids 50, 51, 52, 54 and
        /// 60 are blocked, and the rest are not. The iYearID default is 0, which no seeded year
        /// uses. The defaults are added after the inserts.
        /// </summary>
        public string PeriodTable => @"CREATE TABLE [dbo].[_etblPeriod](
	[idPeriod] [int] NOT NULL,
	[dPeriodDate] [datetime] NOT NULL,
	[bBlocked] [bit] NOT NULL,
	[bPBTProcessed] [bit] NOT NULL,
	[bPeriodProcessed] [bit] NOT NULL,
	[iYearID] [int] NOT NULL,
	[_etblPeriod_iBranchID] [int] NULL,
	[_etblPeriod_dCreatedDate] [datetime] NULL,
	[_etblPeriod_dModifiedDate] [datetime] NULL,
	[_etblPeriod_iCreatedBranchID] [int] NULL,
	[_etblPeriod_iModifiedBranchID] [int] NULL,
	[_etblPeriod_iCreatedAgentID] [int] NULL,
	[_etblPeriod_iModifiedAgentID] [int] NULL,
	[_etblPeriod_iChangeSetID] [int] NULL,
	[_etblPeriod_Checksum] [binary](20) NULL,
 CONSTRAINT [PK__etblPeriod] PRIMARY KEY CLUSTERED 
(
	[idPeriod] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]


INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (1, CAST(0x00009F3100000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (2, CAST(0x00009F5000000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (3, CAST(0x00009F6E00000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (4, CAST(0x00009F8D00000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (5, CAST(0x00009FAB00000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (6, CAST(0x00009FCA00000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (7, CAST(0x00009FE900000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (8, CAST(0x0000A00600000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (9, CAST(0x0000A02500000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (10, CAST(0x0000A04300000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (11, CAST(0x0000A06200000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (12, CAST(0x0000A08000000000 AS DateTime), 1, 0, 0, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (13, CAST(0x0000A09F00000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (14, CAST(0x0000A0BE00000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (15, CAST(0x0000A0DC00000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (16, CAST(0x0000A0FB00000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (17, CAST(0x0000A11900000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (18, CAST(0x0000A13800000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (19, CAST(0x0000A15700000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (20, CAST(0x0000A17300000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (21, CAST(0x0000A19200000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (22, CAST(0x0000A1B000000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (23, CAST(0x0000A1CF00000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (24, CAST(0x0000A1ED00000000 AS DateTime), 1, 0, 0, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (25, CAST(0x0000A20C00000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (26, CAST(0x0000A22B00000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (27, CAST(0x0000A24900000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (28, CAST(0x0000A26800000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (29, CAST(0x0000A28600000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (30, CAST(0x0000A2A500000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (31, CAST(0x0000A2C400000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (32, CAST(0x0000A2E000000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (33, CAST(0x0000A2FF00000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (34, CAST(0x0000A31D00000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (35, CAST(0x0000A33C00000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (36, CAST(0x0000A35A00000000 AS DateTime), 1, 0, 0, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (37, CAST(0x0000A37900000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (38, CAST(0x0000A39800000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (39, CAST(0x0000A3B600000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (40, CAST(0x0000A3D500000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (41, CAST(0x0000A3F300000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (42, CAST(0x0000A41200000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (43, CAST(0x0000A43100000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (44, CAST(0x0000A44D00000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (45, CAST(0x0000A46C00000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (46, CAST(0x0000A48A00000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (47, CAST(0x0000A4A900000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (48, CAST(0x0000A4C700000000 AS DateTime), 1, 0, 0, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (49, CAST(0x0000A4E600000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (50, CAST(0x0000A50500000000 AS DateTime), 1, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (51, CAST(0x0000A52300000000 AS DateTime), 1, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (52, CAST(0x0000A54200000000 AS DateTime), 1, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (53, CAST(0x0000A56000000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (54, CAST(0x0000A57F00000000 AS DateTime), 1, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (55, CAST(0x0000A59E00000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (56, CAST(0x0000A5BB00000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (57, CAST(0x0000A5DA00000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (58, CAST(0x0000A5F800000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (59, CAST(0x0000A61700000000 AS DateTime), 0, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (60, CAST(0x0000A63500000000 AS DateTime), 1, 0, 0, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (61, CAST(0x0000A65400000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (62, CAST(0x0000A67300000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (63, CAST(0x0000A69100000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (64, CAST(0x0000A6B000000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (65, CAST(0x0000A6CE00000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (66, CAST(0x0000A6ED00000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (67, CAST(0x0000A70C00000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (68, CAST(0x0000A72800000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (69, CAST(0x0000A74700000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (70, CAST(0x0000A76500000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (71, CAST(0x0000A78400000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriod] ([idPeriod], [dPeriodDate], [bBlocked], [bPBTProcessed], [bPeriodProcessed], [iYearID], [_etblPeriod_iBranchID], [_etblPeriod_dCreatedDate], [_etblPeriod_dModifiedDate], [_etblPeriod_iCreatedBranchID], [_etblPeriod_iModifiedBranchID], [_etblPeriod_iCreatedAgentID], [_etblPeriod_iModifiedAgentID], [_etblPeriod_iChangeSetID], [_etblPeriod_Checksum]) VALUES (72, CAST(0x0000A7A200000000 AS DateTime), 0, 0, 0, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)



ALTER TABLE [dbo].[_etblPeriod] ADD  CONSTRAINT [DF__etblPeriod_bBlocked]  DEFAULT ((0)) FOR [bBlocked]

ALTER TABLE [dbo].[_etblPeriod] ADD  CONSTRAINT [DF__etblPeriod_bPBTProcessed]  DEFAULT ((0)) FOR [bPBTProcessed]

ALTER TABLE [dbo].[_etblPeriod] ADD  CONSTRAINT [DF__etblPeriod_bPeriodProcessed]  DEFAULT ((0)) FOR [bPeriodProcessed]

ALTER TABLE [dbo].[_etblPeriod] ADD  CONSTRAINT [DF__etblPeriod_iYearID]  DEFAULT ((0)) FOR [iYearID]

";

        /// <summary>
        /// Creates the financial-year table with a plain int key and seeds idYear 1 through 6,
        /// described as Year1 to Year6, with bArchived and bPurged 0. Each idYear appears as
        /// iYearID on twelve rows of PeriodTable, but no foreign key joins the two tables. That
        /// means either table can be created first, and the database will not reject a period that
        /// points at a missing year. The defaults of 0 for the two bit columns are added after the
        /// inserts.
        /// </summary>
        public string PeriodYearTable => @"CREATE TABLE [dbo].[_etblPeriodYear](
	[idYear] [int] NOT NULL,
	[cYearDescription] [varchar](50) NOT NULL,
	[dYearStartDate] [datetime] NOT NULL,
	[bArchived] [bit] NOT NULL,
	[bPurged] [bit] NOT NULL,
	[_etblPeriodYear_iBranchID] [int] NULL,
	[_etblPeriodYear_dCreatedDate] [datetime] NULL,
	[_etblPeriodYear_dModifiedDate] [datetime] NULL,
	[_etblPeriodYear_iCreatedBranchID] [int] NULL,
	[_etblPeriodYear_iModifiedBranchID] [int] NULL,
	[_etblPeriodYear_iCreatedAgentID] [int] NULL,
	[_etblPeriodYear_iModifiedAgentID] [int] NULL,
	[_etblPeriodYear_iChangeSetID] [int] NULL,
	[_etblPeriodYear_Checksum] [binary](20) NULL,
 CONSTRAINT [PK__etblPeriodYear] PRIMARY KEY CLUSTERED 
(
	[idYear] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]


INSERT [dbo].[_etblPeriodYear] ([idYear], [cYearDescription], [dYearStartDate], [bArchived], [bPurged], [_etblPeriodYear_iBranchID], [_etblPeriodYear_dCreatedDate], [_etblPeriodYear_dModifiedDate], [_etblPeriodYear_iCreatedBranchID], [_etblPeriodYear_iModifiedBranchID], [_etblPeriodYear_iCreatedAgentID], [_etblPeriodYear_iModifiedAgentID], [_etblPeriodYear_iChangeSetID], [_etblPeriodYear_Checksum]) VALUES (1, N'Year1', CAST(0x00009F1300000000 AS DateTime), 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriodYear] ([idYear], [cYearDescription], [dYearStartDate], [bArchived], [bPurged], [_etblPeriodYear_iBranchID], [_etblPeriodYear_dCreatedDate], [_etblPeriodYear_dModifiedDate], [_etblPeriodYear_iCreatedBranchID], [_etblPeriodYear_iModifiedBranchID], [_etblPeriodYear_iCreatedAgentID], [_etblPeriodYear_iModifiedAgentID], [_etblPeriodYear_iChangeSetID], [_etblPeriodYear_Checksum]) VALUES (2, N'Year2', CAST(0x0000A08100000000 AS DateTime), 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriodYear] ([idYear], [cYearDescription], [dYearStartDate], [bArchived], [bPurged], [_etblPeriodYear_iBranchID], [_etblPeriodYear_dCreatedDate], [_etblPeriodYear_dModifiedDate], [_etblPeriodYear_iCreatedBranchID], [_etblPeriodYear_iModifiedBranchID], [_etblPeriodYear_iCreatedAgentID], [_etblPeriodYear_iModifiedAgentID], [_etblPeriodYear_iChangeSetID], [_etblPeriodYear_Checksum]) VALUES (3, N'Year3', CAST(0x0000A1EE00000000 AS DateTime), 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriodYear] ([idYear], [cYearDescription], [dYearStartDate], [bArchived], [bPurged], [_etblPeriodYear_iBranchID], [_etblPeriodYear_dCreatedDate], [_etblPeriodYear_dModifiedDate], [_etblPeriodYear_iCreatedBranchID], [_etblPeriodYear_iModifiedBranchID], [_etblPeriodYear_iCreatedAgentID], [_etblPeriodYear_iModifiedAgentID], [_etblPeriodYear_iChangeSetID], [_etblPeriodYear_Checksum]) VALUES (4, N'Year4', CAST(0x0000A35B00000000 AS DateTime), 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriodYear] ([idYear], [cYearDescription], [dYearStartDate], [bArchived], [bPurged], [_etblPeriodYear_iBranchID], [_etblPeriodYear_dCreatedDate], [_etblPeriodYear_dModifiedDate], [_etblPeriodYear_iCreatedBranchID], [_etblPeriodYear_iModifiedBranchID], [_etblPeriodYear_iCreatedAgentID], [_etblPeriodYear_iModifiedAgentID], [_etblPeriodYear_iChangeSetID], [_etblPeriodYear_Checksum]) VALUES (5, N'Year5', CAST(0x0000A4C800000000 AS DateTime), 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)
INSERT [dbo].[_etblPeriodYear] ([idYear], [cYearDescription], [dYearStartDate], [bArchived], [bPurged], [_etblPeriodYear_iBranchID], [_etblPeriodYear_dCreatedDate], [_etblPeriodYear_dModifiedDate], [_etblPeriodYear_iCreatedBranchID], [_etblPeriodYear_iModifiedBranchID], [_etblPeriodYear_iCreatedAgentID], [_etblPeriodYear_iModifiedAgentID], [_etblPeriodYear_iChangeSetID], [_etblPeriodYear_Checksum]) VALUES (6, N'Year6', CAST(0x0000A63600000000 AS DateTime), 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL)


ALTER TABLE [dbo].[_etblPeriodYear] ADD  CONSTRAINT [DF__etblPeriodYear_bArchived]  DEFAULT ((0)) FOR [bArchived]

ALTER TABLE [dbo].[_etblPeriodYear] ADD  CONSTRAINT [DF__etblPeriodYear_bPurged]  DEFAULT ((0)) FOR [bPurged]

";

        /// <summary>
        /// Creates the accounts table with an identity key, AccountLink, and no seed rows. The
        /// primary key is added afterwards as NONCLUSTERED, and no clustered index is created, so
        /// in this script the table is stored as a heap. Every NOT NULL column other than
        /// AccountLink has a default: eleven columns, with ActiveAccount and
        /// bRevalueWithSellingRate defaulting to 1 and the rest to 0. An insert can therefore omit
        /// all of them. The ten columns iGLSegment0ID to iGLSegment9ID are plain nullable ints with
        /// no constraint.
        /// </summary>
        public string AccountsTable => @"CREATE TABLE [dbo].[Accounts](
	[AccountLink] [int] IDENTITY(1,1) NOT NULL,
	[Master_Sub_Account] [varchar](91) NULL,
	[AccountLevel] [int] NULL,
	[Account] [varchar](91) NULL,
	[iAccountType] [int] NOT NULL,
	[SubAccOfLink] [int] NULL,
	[Dept] [varchar](10) NULL,
	[Brch] [varchar](10) NULL,
	[Jr] [bit] NOT NULL,
	[Description] [varchar](255) NULL,
	[CaseAcc] [varchar](10) NULL,
	[ActiveAccount] [bit] NOT NULL,
	[dAccountsTimeStamp] [datetime] NULL,
	[cNextChequeNum] [varchar](20) NULL,
	[iGLSegment0ID] [int] NULL,
	[iGLSegment1ID] [int] NULL,
	[iGLSegment2ID] [int] NULL,
	[iGLSegment3ID] [int] NULL,
	[iGLSegment4ID] [int] NULL,
	[iGLSegment5ID] [int] NULL,
	[iGLSegment6ID] [int] NULL,
	[iGLSegment7ID] [int] NULL,
	[iGLSegment8ID] [int] NULL,
	[iGLSegment9ID] [int] NULL,
	[iReportCategoryID] [int] NULL,
	[fBankStatementBalance] [float] NULL,
	[cExtDescription] [varchar](255) NULL,
	[iTaxTypeINVID] [int] NULL,
	[iTaxTypeCRNID] [int] NULL,
	[iTaxTypeGRVID] [int] NULL,
	[iTaxTypeRTSID] [int] NULL,
	[iAllowICSales] [bit] NOT NULL,
	[iAllowICPurchases] [bit] NOT NULL,
	[iMBReportingCategoryID] [int] NULL,
	[iMBCashFlowCategoryID] [int] NULL,
	[bMBIsAsset] [bit] NOT NULL,
	[bMBIsGrant] [bit] NOT NULL,
	[iMBAssetClassificationID] [int] NULL,
	[iMBAssetCategoryID] [int] NULL,
	[iMBAssetTypeID] [int] NULL,
	[iMBGrantLevel1TypeID] [int] NULL,
	[iMBGrantLevel2TypeID] [int] NULL,
	[iMBGrantLevel3TypeID] [int] NULL,
	[bIsBranchLoanAccount] [bit] NOT NULL,
	[bForeignBankAcc] [bit] NOT NULL,
	[iForeignBankCurrencyID] [int] NULL,
	[iForeignBankPEXAccID] [int] NULL,
	[iForeignBankLEXAccID] [int] NULL,
	[bRevalueWithSellingRate] [bit] NOT NULL,
	[bPaymentsBasedTax] [bit] NOT NULL,
	[cBankName] [varchar](40) NULL,
	[cBankAccountName] [varchar](50) NULL,
	[cBankCode] [varchar](15) NULL,
	[cBankAccountNumber] [varchar](40) NULL,
	[cBranchName] [varchar](30) NULL,
	[cSEPABranchCode] [varchar](30) NULL,
	[cBankRefNr] [varchar](30) NULL,
	[Accounts_iBranchID] [int] NULL,
	[Accounts_dCreatedDate] [datetime] NULL,
	[Accounts_dModifiedDate] [datetime] NULL,
	[Accounts_iCreatedBranchID] [int] NULL,
	[Accounts_iModifiedBranchID] [int] NULL,
	[Accounts_iCreatedAgentID] [int] NULL,
	[Accounts_iModifiedAgentID] [int] NULL,
	[Accounts_iChangeSetID] [int] NULL,
	[Accounts_Checksum] [binary](20) NULL,
	[ucGLOldAccount] [varchar](250) NULL,
	[ucGLOldAccountDescription] [varchar](250) NULL,
	[ucGLLongAccount] [varchar](250) NULL,
	[ucGLLongAccountDescription] [varchar](250) NULL,
	[ucGLLongProjectCode] [varchar](250) NULL,
	[ucGLLongItemCode] [varchar](250) NULL,
	[ucGLLongFundCode] [varchar](250) NULL,
	[ucGLLongFunctionCode] [varchar](250) NULL,
	[ucGLLongRegionalCode] [varchar](250) NULL,
	[ucGLLongCostingCode] [varchar](250) NULL,
	[ucGLLongProjectCodeDescription] [varchar](250) NULL,
	[ucGLLongItemCodeDescription] [varchar](250) NULL,
	[ucGLLongFundCodeDescription] [varchar](250) NULL,
	[ucGLLongFunctionCodeDescription] [varchar](250) NULL,
	[ucGLLongRegionalCodeDescription] [varchar](250) NULL,
	[ucGLLongCostingCodeDescription] [varchar](250) NULL,
	[ucGLItemGuidCode] [varchar](250) NULL,
	[ucGLFundGuidCode] [varchar](250) NULL,
	[ucGLFunctionGuidCode] [varchar](250) NULL,
	[ucGLRegionGuidCode] [varchar](250) NULL,
	[ucGLCostGuidCode] [varchar](250) NULL,
	[ucGLProjectGuidCode] [varchar](250) NULL,
	[ulGLOSAItems] [varchar](100) NULL,
	[ulGLOSAFunctions] [varchar](100) NULL,
	[ulGLBSACItems] [varchar](100) NULL,
	[ulGLAandCScheduleItem] [varchar](100) NULL,
	[ulGLAandCScheduleSubItem01] [varchar](100) NULL,
	[ulGLAandCScheduleSubItem02] [varchar](100) NULL,
	[ulGLGrantsFocus] [varchar](100) NULL,
	[ulGLGrantsClass] [varchar](100) NULL,
	[ulGLSector1] [varchar](100) NULL,
	[ulGLSector2] [varchar](100) NULL,
	[ulGLSector3] [varchar](100) NULL,
	[ulGLSector4] [varchar](100) NULL,
	[ulGLSector5] [varchar](100) NULL,
	[ulGLSector6] [varchar](100) NULL,
	[ulGLSector7] [varchar](100) NULL,
	[ulGLSector8] [varchar](100) NULL,
	[ulGLSector9] [varchar](100) NULL,
	[ulGLSector10] [varchar](100) NULL,
	[ucGLOldSCOACode] [varchar](255) NULL,
	[ucGLMDesc] [varchar](255) NULL,
	[ucGLFullDesc] [varchar](1024) NULL,
	[ulGLCostCentre] [varchar](100) NULL
) ON [PRIMARY]


/****** Object:  Index [PK_ACCOUNTS]	Script Date: 7/15/16 12:36:04 ******/
ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [PK_ACCOUNTS] PRIMARY KEY NONCLUSTERED 
(
	[AccountLink] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 90) ON [PRIMARY]


ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_iAccountType]  DEFAULT ((0)) FOR [iAccountType]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF__ACCOUNTS__Jr__451F3D2B]  DEFAULT ((0)) FOR [Jr]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF__ACCOUNTS__Active__46136164]  DEFAULT ((1)) FOR [ActiveAccount]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_iAllowICSales]  DEFAULT ((0)) FOR [iAllowICSales]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_iAllowICPurchases]  DEFAULT ((0)) FOR [iAllowICPurchases]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_bMBIsAsset]  DEFAULT ((0)) FOR [bMBIsAsset]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_bMBIsGrant]  DEFAULT ((0)) FOR [bMBIsGrant]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_bIsBranchLoanAccount]  DEFAULT ((0)) FOR [bIsBranchLoanAccount]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_bForeignBankAcc]  DEFAULT ((0)) FOR [bForeignBankAcc]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_bRevalueWithSellingRate]  DEFAULT ((1)) FOR [bRevalueWithSellingRate]

ALTER TABLE [dbo].[Accounts] ADD  CONSTRAINT [DF_Accounts_bPaymentsBasedTax]  DEFAULT ((0)) FOR [bPaymentsBasedTax]
";

        /// <summary>
        /// Creates the entities table, with TEXTIMAGE_ON because CompanyInfo uses the text type,
        /// then seeds idEntities 1 to 15 under IDENTITY_INSERT. The next generated id will be 16.
        /// Row 1 has bUsemSCOA 1 and a NULL Entities_iBranchID. Rows 2 to 15 have bUsemSCOA 0, and
        /// each row n has Entities_iBranchID n minus 1, so row 2 has 1 and row 15 has 14. The
        /// nonclustered primary key is added only after the inserts, so a duplicate seed id would
        /// make that ALTER fail rather than the INSERT. Every NOT NULL column except the key gets a
        /// default, for example iBinPort 12000.
        /// </summary>
        public string EntitiesTable => @"CREATE TABLE [dbo].[Entities](
	[idEntities] [int] IDENTITY(1,1) NOT NULL,
	[Name] [varchar](120) NULL,
	[PhAddress1] [varchar](50) NULL,
	[PhAddress2] [varchar](50) NULL,
	[PhAddress3] [varchar](50) NULL,
	[POAddress1] [varchar](50) NULL,
	[POAddress2] [varchar](50) NULL,
	[POAddress3] [varchar](50) NULL,
	[Telephone1] [varchar](15) NULL,
	[Telephone2] [varchar](15) NULL,
	[Fax] [varchar](15) NULL,
	[Version_Dont_Change] [float] NULL,
	[StrSpare1] [varchar](60) NULL,
	[ShrStrSpare1] [varchar](4) NULL,
	[iNextAuditNumber] [int] NULL,
	[BankName] [varchar](40) NULL,
	[BankAccount] [varchar](40) NULL,
	[BranchCode] [varchar](30) NULL,
	[EFTSCode] [varchar](4) NULL,
	[EFTSName] [varchar](40) NULL,
	[EFTSReference] [varchar](15) NULL,
	[TranLogActive] [varchar](1) NULL,
	[RegisterName] [varchar](50) NULL,
	[TradingName] [varchar](50) NULL,
	[Town] [varchar](40) NULL,
	[CompanyInfo] [text] NULL,
	[IncorpForm] [varchar](25) NULL,
	[TypeofBus] [varchar](30) NULL,
	[ShowInactiveGL] [bit] NOT NULL,
	[ShowInactiveProjects] [bit] NOT NULL,
	[PhPostalCode] [varchar](15) NULL,
	[POPostalCode] [varchar](15) NULL,
	[PhState] [int] NULL,
	[POState] [int] NULL,
	[PhCountry] [int] NULL,
	[POCountry] [int] NULL,
	[ContactPerson] [varchar](50) NULL,
	[cWebSiteAddress] [varchar](100) NULL,
	[cGLSegmentSeparator] [varchar](10) NULL,
	[cBankRefNr] [varchar](30) NULL,
	[cAccountName] [varchar](50) NULL,
	[cBranchName] [varchar](30) NULL,
	[fAccountLimit] [float] NULL,
	[iEUCountryID] [int] NOT NULL,
	[bAPDocBudgetCheck] [bit] NOT NULL,
	[bAPDocBudgetAnnual] [bit] NOT NULL,
	[cHomeCurrency] [varchar](4) NULL,
	[bSingleEntityReporting] [bit] NOT NULL,
	[iFilterStartLength] [int] NOT NULL,
	[bUseIntegreatedEFT] [bit] NULL,
	[cMerchantType] [varchar](4) NULL,
	[cMerchantID] [varchar](20) NULL,
	[cIPAddress] [varchar](20) NULL,
	[iPort] [int] NULL,
	[dCommencementDate] [datetime] NULL,
	[GatewayID] [int] NULL,
	[bUseBins] [bit] NOT NULL,
	[cBinIPAddress] [nvarchar](20) NULL,
	[iBinPort] [int] NOT NULL,
	[cBankCode] [varchar](15) NULL,
	[bAllowDCProcessing] [bit] NOT NULL,
	[iDCBranchLoanAccountID] [int] NULL,
	[Entities_iBranchID] [int] NULL,
	[Entities_dCreatedDate] [datetime] NULL,
	[Entities_dModifiedDate] [datetime] NULL,
	[Entities_iCreatedBranchID] [int] NULL,
	[Entities_iModifiedBranchID] [int] NULL,
	[Entities_iCreatedAgentID] [int] NULL,
	[Entities_iModifiedAgentID] [int] NULL,
	[Entities_iChangeSetID] [int] NULL,
	[Entities_Checksum] [binary](20) NULL,
	[bUsemSCOA] [bit] NOT NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]

SET IDENTITY_INSERT [dbo].[Entities] ON 

INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (1, N'mSCOA DEMO', N'1 SAMPLE DRIVE', N'DEMO VALLEY', N'DEMOVILLE', N'1 SAMPLE DRIVE', N'DEMO VALLEY', N'', N'0120000000', N'', N'0120000001', NULL, N'contact@demo-consulting.example', NULL, 4402, N'NEDBANK', N'', N'', N'', N'', N'', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'1000', N'1000', 1, 2, 1, 1, N'JOHN SAMPLE', N'www.demo-consulting.example', N'/', N'', N'DEMO CONSULTING GROUP', N'', 0, 0, 1, 1, N'R', 1, 0, 0, N'', N'', N'', 0, CAST(0x00009F1300000000 AS DateTime), 0, 0, N'', 12000, NULL, 0, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (2, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (3, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 2, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (4, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 3, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (5, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 4, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (6, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 5, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (7, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 6, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (8, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 7, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (9, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 8, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (10, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 9, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (11, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 10, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (12, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 11, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (13, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 12, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (14, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 13, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
INSERT [dbo].[Entities] ([idEntities], [Name], [PhAddress1], [PhAddress2], [PhAddress3], [POAddress1], [POAddress2], [POAddress3], [Telephone1], [Telephone2], [Fax], [Version_Dont_Change], [StrSpare1], [ShrStrSpare1], [iNextAuditNumber], [BankName], [BankAccount], [BranchCode], [EFTSCode], [EFTSName], [EFTSReference], [TranLogActive], [RegisterName], [TradingName], [Town], [CompanyInfo], [IncorpForm], [TypeofBus], [ShowInactiveGL], [ShowInactiveProjects], [PhPostalCode], [POPostalCode], [PhState], [POState], [PhCountry], [POCountry], [ContactPerson], [cWebSiteAddress], [cGLSegmentSeparator], [cBankRefNr], [cAccountName], [cBranchName], [fAccountLimit], [iEUCountryID], [bAPDocBudgetCheck], [bAPDocBudgetAnnual], [cHomeCurrency], [bSingleEntityReporting], [iFilterStartLength], [bUseIntegreatedEFT], [cMerchantType], [cMerchantID], [cIPAddress], [iPort], [dCommencementDate], [GatewayID], [bUseBins], [cBinIPAddress], [iBinPort], [cBankCode], [bAllowDCProcessing], [iDCBranchLoanAccountID], [Entities_iBranchID], [Entities_dCreatedDate], [Entities_dModifiedDate], [Entities_iCreatedBranchID], [Entities_iModifiedBranchID], [Entities_iCreatedAgentID], [Entities_iModifiedAgentID], [Entities_iChangeSetID], [Entities_Checksum], [bUsemSCOA]) VALUES (15, N'mSCOA DEMO', N'1 CIVIC CENTRE', N'SAMPLETOWN MAIN ROAD', N'SAMPLETOWN (2000)', N'PRIVATE BAG X0001', N'SAMPLETOWN ', N'2000', N'0110000000', N'', N'0110000001', NULL, N'info@demo-municipality.example', NULL, 0, N'ABSA BANK', N'0000000000', N'632005', N'0000', N'SAMPLETOWN', N'EFT', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, 1, N'2000', N'2000', 1, 1, 1, 1, N'JANE SAMPLE', N'www.demo-municipality.example', N'/', N'', N'ABSA PRIMARY BANK ACCOUNT', N'SAMPLETOWN', 999999999, 0, 1, 1, N'R', 1, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, 12000, NULL, 0, NULL, 14, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0)
SET IDENTITY_INSERT [dbo].[Entities] OFF


/****** Object:  Index [PK_Entities_idEntities]	Script Date: 7/15/16 12:36:04 ******/
ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [PK_Entities_idEntities] PRIMARY KEY NONCLUSTERED 
(
	[idEntities] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]


ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_myTmp_ENTI_ShowInactiveGL_2__11]  DEFAULT ((1)) FOR [ShowInactiveGL]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_myTmp_ENTI_ShowInactiveProjects_3__11]  DEFAULT ((1)) FOR [ShowInactiveProjects]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_iEUCountryID]  DEFAULT ((0)) FOR [iEUCountryID]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_bAPDocBudgetCheck]  DEFAULT ((0)) FOR [bAPDocBudgetCheck]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_bAPDocBudgetAnnual]  DEFAULT ((0)) FOR [bAPDocBudgetAnnual]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_bSingleEntityReporting]  DEFAULT ((1)) FOR [bSingleEntityReporting]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_ENTITIES_iFilterStartLength]  DEFAULT ((0)) FOR [iFilterStartLength]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_bUseBins]  DEFAULT ((0)) FOR [bUseBins]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_iBinPort]  DEFAULT ((12000)) FOR [iBinPort]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_bAllowDCProcessing]  DEFAULT ((0)) FOR [bAllowDCProcessing]

ALTER TABLE [dbo].[Entities] ADD  CONSTRAINT [DF_Entities_bUsemSCOA]  DEFAULT ((0)) FOR [bUsemSCOA]

";
        #endregion
    }
}
