/*
 * Builds named SQL query definitions for overview screens and registers each one with the shared
 * ADataManager instance under a string key. It then adds two custom processors to that manager.
 * SetupCustomStores is the entry point: it runs the workflow-related registrations first, and
 * these also register the budgeting, import, account and audit stores; it then registers the asset
 * verification stores and runs the SCOA database initialisation. Every definition is a
 * SQLQueryOptions with MultiDatabase set, a FROM clause, select columns and optional joins or
 * filters written as raw SQL text. Many table names come from creating a model instance and
 * reading its TableName, and some of those models take the stored core.
 */
using Lordenix;
using Lordenix.AData.Services;
using Lordenix.Data.Databases.MSSQL;
using Lordenix.Data.Databases.LordenixDataProtocol;
using Lordenix.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Processors;
using System;
using System.Linq;
using Evoflow.Helper;
using System.Collections.Generic;
using BudgetModuleModels.Models.Import;
using Lordenix.AData;

namespace BudgetModule.BLL.Helpers
{
	/// <summary>
	/// Holds no state besides the core and only registers definitions; the queries run wherever
	/// ADataManager executes them later.
	/// </summary>
	public class ADataStoreHelper
	{
		/// <summary>
		/// Passed only to the model constructors that take a core (BudgetImport, ActualImport, and
		/// AccountExtension and Department in the SDBIP overview) so that their TableName can be
		/// read.
		/// </summary>
		private readonly LordenixCore Core;
		public ADataStoreHelper( LordenixCore core )
		{
			this.Core = core;
		}

		/// <summary>
		/// Performs every registration in this class. The workflow and budgeting stores and both
		/// processors are registered before the asset verification views. InitScoaDb runs here at
		/// the end, and SetupEvoFlowStores also runs it partway through.
		/// </summary>
		public void SetupCustomStores()
		{
			this.SetupEvoFlowStores();
			this.SetupAssetVerificationStores();
			new ScoaDatabaseHelper().InitScoaDb();
		}

		private void SetupAssetVerificationStores()
		{
			// Unlike the other stores, these three are built with a null database argument, and
			// each reads every column of its asset verification view through the alias x.
			SQLQueryOptions jobOverview = new SQLQueryOptions(null)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"_as_av_job_overview x"
				},
			};
			jobOverview.Select.Columns.Add("x.*");

			SQLQueryOptions runOverview = new SQLQueryOptions(null)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"_as_av_ValidationRunsOverview x"
				},
			};
			runOverview.Select.Columns.Add("x.*");

			SQLQueryOptions assetOverview = new SQLQueryOptions(null)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"_as_av_assetsOverview x"
				},
			};
			assetOverview.Select.Columns.Add("x.*");

			// The keys are the names under which ADataManager exposes the definitions:
			// avjoboverview maps to the job view, avrunsoverview to the validation run view and
			// avassetsoverview to the asset view.
			ADataManager.GetInstance().AddDataStore("avjoboverview", jobOverview);
			ADataManager.GetInstance().AddDataStore("avrunsoverview", runOverview);
			ADataManager.GetInstance().AddDataStore("avassetsoverview", assetOverview);
		}

		private void SetupEvoFlowStores()
		{
			List<SQLQueryOptions> options = new List<SQLQueryOptions>();
			// The three workflow overview definitions come prebuilt from OverviewDataStores. They
			// are registered first and only afterwards given the extra columns below, so the loop
			// changes the same objects that were passed to AddDataStore.
			var historyStore = OverviewDataStores.GetHistoryStore();
			ADataManager.GetInstance().AddDataStore("history", historyStore);

			var toAuthorizeStore = OverviewDataStores.GetToAuthorize();
			ADataManager.GetInstance().AddDataStore("toauth", toAuthorizeStore);

			var pendingStore = OverviewDataStores.GetPendingStore();
			ADataManager.GetInstance().AddDataStore("pending", pendingStore);

			options.Add(historyStore);
			options.Add(toAuthorizeStore);
			options.Add(pendingStore);

			// Each subquery inside the CASE expressions must return at most one row, because SQL
			// Server raises an error when a scalar subquery yields more. Date is text in every
			// branch: category 1 uses CONVERT style 120, category 2 returns the goal's
			// YearDescription, and the rest use default CONVERT formatting. Totals is a constant 0
			// for categories 4 to 7 when the batch exists and NULL when it does not. Category 2
			// sums FullYearAmount over the budget year's lines, and category 3 sums the virement
			// lines' Amount.
			foreach (SQLQueryOptions option in options)
			{
				// C# interpolation of {1} to {7} emits bare integers, so each CASE compares
				// categoryid with 1 to 7. Category 1 reads the Sdbip row, 2 goes from BudgetYear
				// through SdbipGoals to its Sdbip, 3 reads the VirementBatch, and 4, 5, 6 and 7
				// read a Batch of type 1, 3, 4 and 2 joined to its PmsPeriod. For example,
				// categoryid 5 with objectid 12 gives 'Kpi Own Ratings ' plus the period name only
				// if batch 12 has BatchTypeID 3, and NULL otherwise. For 4 to 7, ObjectCode equals
				// ObjectName. A categoryid outside 1 to 7 gives NULL in all four columns, since no
				// CASE has an ELSE.
				option.Select.Columns.Add($@"
						ObjectName = Case categoryid
							WHEN {1} THEN (SELECT Name from {new Sdbip().TableName} where ID = objectid)
							WHEN {2} THEN (SELECT S.Name FROM {new BudgetYear().TableName} BDY
										 LEFT JOIN {new SdbipGoals().TableName} SG ON BDY.SdbipGoalsId = SG.ID
										 LEFT JOIN {new Sdbip().TableName} S On SG.SdbipId = S.ID
										 WHERE BDY.ID = ObjectID)
							WHEN {3} THEN (SELECT Description from {new VirementBatch().TableName} where ID = objectid)
							WHEN {4} THEN (SELECT 'Actuals ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 1 
										AND B.ID = ObjectID)
							WHEN {5} THEN (SELECT 'Kpi Own Ratings ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 3
										AND B.ID = ObjectID)
							WHEN {6} THEN (SELECT 'Kpi Panel Ratings ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 4
										AND B.ID = ObjectID)
							WHEN {7} THEN (SELECT 'Competency Ratings ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 2
										AND B.ID = ObjectID)
						END,
						ObjectCode = Case categoryid
							WHEN {1} THEN (SELECT Code + ' (' + Description + ')' from {new Sdbip().TableName} where ID = objectid)
							WHEN {2} THEN (SELECT  S.Code + ' (' + S.Description + ')' FROM {new BudgetYear().TableName} BDY
										 LEFT JOIN {new SdbipGoals().TableName} SG ON BDY.SdbipGoalsId = SG.ID
										 LEFT JOIN {new Sdbip().TableName} S On SG.SdbipId = S.ID
										 WHERE BDY.ID = ObjectID)
							WHEN {3} THEN (SELECT Code + ' (' + Description + ')' from {new VirementBatch().TableName} where ID = objectid)
							WHEN {4} THEN (SELECT 'Actuals ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 1 
										AND B.ID = ObjectID)
							WHEN {5} THEN (SELECT 'Kpi Own Ratings ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 3
										AND B.ID = ObjectID)
							WHEN {6} THEN (SELECT 'Kpi Panel Ratings ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 4
										AND B.ID = ObjectID)
							WHEN {7} THEN (SELECT 'Competency Ratings ' + P.Name FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 2
										AND B.ID = ObjectID)
						END,
						Date = Case categoryid
							WHEN {1} THEN CONVERT(VARCHAR,(SELECT PeriodFrom from {new Sdbip().TableName} where ID = objectid), 120)
							WHEN {2} THEN (SELECT SG.YearDescription FROM {new BudgetYear().TableName} BDY
										 LEFT JOIN {new SdbipGoals().TableName} SG ON BDY.SdbipGoalsId = SG.ID
										 LEFT JOIN {new Sdbip().TableName} S On SG.SdbipId = S.ID
										 WHERE BDY.ID = ObjectID)
							WHEN {3} THEN (SELECT CONVERT(VARCHAR, CreationDate) from {new VirementBatch().TableName} where ID = objectid)
							WHEN {4} THEN (SELECT CONVERT(VARCHAR,P.PeriodEndDate) FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 1 
										AND B.ID = ObjectID)
							WHEN {5} THEN (SELECT CONVERT(VARCHAR,P.PeriodEndDate) FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 3 
										AND B.ID = ObjectID)
							WHEN {6} THEN (SELECT CONVERT(VARCHAR,P.PeriodEndDate) FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 4
										AND B.ID = ObjectID)
							WHEN {7} THEN (SELECT CONVERT(VARCHAR,P.PeriodEndDate) FROM {new Batch().TableName} B
										LEFT JOIN {new PmsPeriod().TableName} P ON B.PmsPeriodId = P.ID
										WHERE B.BatchTypeID = 2
										AND B.ID = ObjectID)
						END,
						Totals = Case categoryid
							WHEN {1} THEN (SELECT TotalBudget from {new Sdbip().TableName} where ID = objectid)
							WHEN {2} THEN (SELECT T.Total FROM {new BudgetYear().TableName} BDY
										 LEFT JOIN {new SdbipGoals().TableName} SG ON BDY.SdbipGoalsId = SG.ID
										 LEFT JOIN
											(SELECT SUM(FullYearAmount) AS Total, BL.BudgetYearId FROM {new BudgetLine().TableName} BL
											GROUP BY BL.BudgetYearId
											) T ON T.BudgetYearId = BDY.ID
										 WHERE BDY.ID = ObjectID
										 )
							WHEN {3} THEN (SELECT SUM(Amount) FROM {new VirementLine().TableName} WHERE VirementBatchId = objectid)
							WHEN {4} THEN (SELECT 0 FROM {new Batch().TableName} WHERE ID = ObjectID)
							WHEN {5} THEN (SELECT 0 FROM {new Batch().TableName} WHERE ID = ObjectID)
							WHEN {6} THEN (SELECT 0 FROM {new Batch().TableName} WHERE ID = ObjectID)
							WHEN {7} THEN (SELECT 0 FROM {new Batch().TableName} WHERE ID = ObjectID)
						END");
			}

			// Initialises the SCOA database through ScoaDatabaseHelper before the remaining
			// budgeting stores are added.
			new ScoaDatabaseHelper().InitScoaDb();

			// Each call builds and registers one definition, except AddAuditTables, which
			// registers one per audit table. None of these calls reads what another built, so this
			// order only sets the registration order.
			AddWorkflowManagementStore();
			AddSdbipOverview();
			AddAccountImportOverview();
			AddBudgetImportOverview();
			AddActualImportOverview();
			AddNTSubmissionImportOverview();
			AddAccountOverview();
			AddAuditTables();

			// The processors are appended to the manager's CustomProcessors collection after every
			// workflow and budgeting store has been registered.
			ADataManager.GetInstance().CustomProcessors.Add(new ADataScoaProcessor());
			ADataManager.GetInstance().CustomProcessors.Add(new AssetVerificationProcessor());
		}

		/// <summary>
		/// Lists the workflows in _btblCMWorkflow under the key workflowmgmt.
		/// </summary>
		private void AddWorkflowManagementStore()
		{
			SQLQueryOptions workflowsStore = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = "_btblCMWorkflow bc",
				},
			};
			// The DISTINCT keyword travels inside this column's text, so with columns emitted in
			// the order added the query reads SELECT DISTINCT ID = idWorkflow, and so on. Adding a
			// column ahead of this one would put DISTINCT in the middle of the select list and
			// break the SQL. idWorkflow is returned twice, once under the alias ID.
			workflowsStore.Select.Columns.Add("DISTINCT ID = idWorkflow");
			workflowsStore.Select.Columns.Add("idWorkflow");
			workflowsStore.Select.Columns.Add("Name = cName");
			workflowsStore.Select.Columns.Add("Description = cDescription");
			ADataManager.GetInstance().AddDataStore("workflowmgmt", workflowsStore);
		}

		/// <summary>
		/// Exposes the account extension import table under AccountImportOverview, together with a
		/// readable status label.
		/// </summary>
		private void AddAccountImportOverview()
		{
			SQLQueryOptions importOverviewStore = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"{new AccountExtensionImport().TableName} acc",
				},
			};
			importOverviewStore.Select.Columns.Add("acc.*");
			// Maps the numeric Status to a label: 1 New, 2 Processed, 3 Duplicate, 4 Pushed and 5
			// Already exists. Any other value, NULL included, gives an empty string, so a row with
			// Status 3 shows 'Duplicate'.
			importOverviewStore.Select.Columns.Add($@"CASE WHEN Status = 1
	THEN 'New'
	WHEN Status = 2
	THEN 'Processed'
	WHEN Status = 3
	THEN 'Duplicate'
	WHEN Status = 4
	THEN 'Pushed'
	WHEN Status = 5
	THEN 'Already exists'
	ELSE ''
	END as StatusText");
			ADataManager.GetInstance().AddDataStore("AccountImportOverview", importOverviewStore);
		}

		/// <summary>
		/// Reads every column of the processed NT submission import table under
		/// NTSubmissionImportOverview.
		/// </summary>
		private void AddNTSubmissionImportOverview()
		{
			SQLQueryOptions importOverviewStore = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"_as_DORDERA_NTSubmissionImportProcessed im",
				},
			};
			importOverviewStore.Select.Columns.Add("im.*");
			// The right-hand text carries a second condition, and with UseUnsafeLiteral it is
			// placed as written. The filter therefore reads RowNumber = 1 AND AccountExtensionID
			// IS NOT NULL, so only rows numbered 1 that are linked to an account extension are
			// returned.
			importOverviewStore.Filter.Filters.Add(new FilterOption
			{
				Left = "RowNumber",
				Right = "1  AND AccountExtensionID IS NOT NULL",
				Operator = Lordenix.Data.Databases.LordenixDataProtocol.Operators.EqualTo,
				UseUnsafeLiteral = true,
			});
			ADataManager.GetInstance().AddDataStore("NTSubmissionImportOverview", importOverviewStore);
		}

		/// <summary>
		/// Both import overviews return every column of the table named by the import model, and
		/// each model is created with the stored core.
		/// </summary>
		private void AddBudgetImportOverview()
		{
			SQLQueryOptions importOverviewStore = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"{new BudgetModuleModels.Models.Import.BudgetImport(Core).TableName} bu",
				},
			};
			importOverviewStore.Select.Columns.Add("bu.*");
			ADataManager.GetInstance().AddDataStore("BudgetImportOverview", importOverviewStore);
		}

		private void AddActualImportOverview()
		{
			SQLQueryOptions importOverviewStore = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"{new BudgetModuleModels.Models.Import.ActualImport(Core).TableName} act",
				},
			};
			importOverviewStore.Select.Columns.Add("act.*");
			ADataManager.GetInstance().AddDataStore("ActualImportOverview", importOverviewStore);
		}

		/// <summary>
		/// Lists SDBIP rows with their current budget type name, budget workflow status, account
		/// count and responsible department code.
		/// </summary>
		private void AddSdbipOverview()
		{
			SQLQueryOptions sdbipOverview = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"{new Sdbip().TableName} ams",
				},
			};
			sdbipOverview.Select.Columns.Add("ams.*");
			sdbipOverview.Select.Columns.Add("BudgetType = ambt.Name");
			sdbipOverview.Select.Columns.Add("years.BudgetWorkflowStatus");
			sdbipOverview.Select.Columns.Add("AccountCount = COALESCE(aa.AccountCount, 0)");
			sdbipOverview.Select.Columns.Add("ResponsibleDepartmentCode = amd.Code");
			// All joins here are left joins, so every SDBIP row is kept even when no header,
			// budget year, type, account or department matches.
			sdbipOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new BudgetHeader().TableName + " ambh", LeftColumn = "ams.ID", RightColumn = "ambh.SdbipId" });

			// For each SdbipGoals row, the years subquery finds the highest BudgetType ID among
			// active budget years whose goal belongs to the CurrentBudgetYear municipal setting.
			// It then keeps only budget year rows of that type, because AY.Type is not null drops
			// the others. For example, if goal 7 has active budget years of types 2 and 5 in the
			// current year, only the type 5 row remains and supplies BudgetWorkflowStatus. A goal
			// with no active budget year in the current year adds no row, leaving type and status
			// NULL.
			sdbipOverview.Select.Joins.Add(new SQLJoinType
			{
				Join = JoinType.LeftJoin,
				TableName = @"(SELECT SG.ID, SG.SDBIPID, Budy.BudgetTypeId, Budy.WorkflowStatus as BudgetWorkflowStatus, Budy.isActiveBudget 
	FROM _as_DORDERA_BudgetYear budy
	LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = budy.SDBIPGoalsid
	LEFT JOIN _as_DORDERA_BudgetType BT on BT.ID = budy.BudgetTypeid
	LEFT JOIN(
		SELECT Max(BT.ID) as Type, SG.id FROM _as_DORDERA_BudgetYear budy
			LEFT JOIN _as_DORDERA_SdbipGoals SG on SG.ID = budy.SDBIPGoalsid
			LEFT JOIN _as_DORDERA_BudgetType BT on BT.ID = budy.BudgetTypeid
		Where Budy.isActiveBudget = 1
		AND  SG.Yearid = (SELECT top 1 Value FROM _as_DORDERA_MunicipalSettings WHERE Name = 'CurrentBudgetYear')
		GROUP by SG.id) AY on AY.ID = SG.ID AND BT.ID = AY.type
Where AY.Type is not null

) years",
				LeftColumn = "years.sdbipid",
				RightColumn = "ams.ID"
			});
			// This join must come after the years join, because its condition refers to
			// years.BudgetTypeId and SQL Server lets an ON clause refer only to tables joined
			// before it.
			sdbipOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new BudgetType().TableName + " ambt", LeftColumn = "ambt.ID", RightColumn = "years.BudgetTypeId" });
			// Counts account extensions per SdbipId. The COALESCE in the select list turns the
			// NULL count of an SDBIP with no accounts into 0.
			sdbipOverview.Select.Joins.Add(new SQLJoinType
			{
				Join = JoinType.LeftJoin,
				TableName = $@"(
					SELECT SdbipId, Count(*) as AccountCount FROM {new AccountExtension(Core).TableName} amae GROUP BY amae.SdbipId
				) aa",
				LeftColumn = "aa.SdbipId",
				RightColumn = "ams.ID"
			});
			// Supplies ResponsibleDepartmentCode; an SDBIP row with no matching department gets
			// NULL.
			sdbipOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new Department(Core).TableName + " amd", LeftColumn = "amd.ID", RightColumn = "ams.ResponsibleDepartmentId" });
			ADataManager.GetInstance().AddDataStore("SdbipOverview", sdbipOverview);
		}

		/// <summary>
		/// Lists account extensions under AccountOverview with their seven segment descriptions,
		/// any linked KPI and a validation result.
		/// </summary>
		private void AddAccountOverview()
		{
			SQLQueryOptions accountOverview = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
			{
				MultiDatabase = true,
				Select = new SelectQueryOption
				{
					From = $"{new AccountExtension().TableName} acc",
				},
			};
			// Each of the seven segment ids joins its own alias, sm0 to sm6, of the segment model
			// table. An account with a missing segment therefore still appears, with a NULL
			// description for that segment.
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm0", LeftColumn = "acc.segmentModel0Id", RightColumn = "sm0.Id" });
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm1", LeftColumn = "acc.segmentModel1Id", RightColumn = "sm1.Id" });
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm2", LeftColumn = "acc.segmentModel2Id", RightColumn = "sm2.Id" });
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm3", LeftColumn = "acc.segmentModel3Id", RightColumn = "sm3.Id" });
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm4", LeftColumn = "acc.segmentModel4Id", RightColumn = "sm4.Id" });
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm5", LeftColumn = "acc.segmentModel5Id", RightColumn = "sm5.Id" });
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new SegmentModel().TableName + " sm6", LeftColumn = "acc.segmentModel6Id", RightColumn = "sm6.Id" });
			// Going through the KPI link table, an account linked to several KPIs appears once per
			// link. An account with no link appears once, with KpiId and YearId set to 0 by the
			// COALESCE columns.
			accountOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = new KpiAccountLink().TableName + " al", LeftColumn = "acc.id", RightColumn = "al.AccountExtensionId" });
			// The CROSS APPLY is carried in RightColumn so that it follows the kpi join's ON
			// condition. It calls dbo.getAccountExtensionValidations once per row with the codes
			// of sm0 to sm5 and sm1's ScoaAccount, and exposes the result as VA.V. Because it
			// refers to sm0 to sm5, it must stay after those joins.
			accountOverview.Select.Joins.Add(new SQLJoinType
			{
				Join = JoinType.LeftJoin,
				TableName = new Kpi().TableName + $@" kpi", LeftColumn = "kpi.id", RightColumn = @"al.KpiId
CROSS APPLY ( SELECT dbo.getAccountExtensionValidations(
	sm0.Code, 
	sm1.Code,
	sm1.ScoaAccount,
	sm2.Code,
	sm3.Code,
	sm4.Code,
	sm5.Code
) AS V ) AS VA"
			});
			accountOverview.Select.Columns.Add("acc.*");
			accountOverview.Select.Columns.Add("sm0Description = sm0.Description");
			accountOverview.Select.Columns.Add("sm1Description = sm1.Description");
			accountOverview.Select.Columns.Add("sm2Description = sm2.Description");
			accountOverview.Select.Columns.Add("sm3Description = sm3.Description");
			accountOverview.Select.Columns.Add("sm4Description = sm4.Description");
			accountOverview.Select.Columns.Add("sm5Description = sm5.Description");
			accountOverview.Select.Columns.Add("sm6Description = sm6.Description");
			accountOverview.Select.Columns.Add("KpiId = COALESCE(kpi.ID, 0)");
			accountOverview.Select.Columns.Add("YearId = COALESCE(kpi.YearId, 0)");
			// isValid is 0 only when the validation text has a length above zero. A NULL result
			// makes LEN NULL, so the WHEN is not true and isValid is 1. Because LEN ignores
			// trailing spaces, a message of only spaces also counts as valid. The raw text is
			// returned as ValidationMessages.
			accountOverview.Select.Columns.Add(@"
isValid = CASE
	WHEN LEN(va.v) > 0
	THEN 0
	ELSE 1
END, VA.V AS ValidationMessages");
			ADataManager.GetInstance().AddDataStore("AccountOverview", accountOverview);
		}

		/// <summary>
		/// Registers one audit overview per dictionary entry; the key becomes the store name and
		/// the value is the audit table it reads.
		/// </summary>
		private void AddAuditTables() {
			Dictionary<string, string> audit_tables = new Dictionary<string, string>
			{
				{ "adataDepartmentAudit", "_as_DORDERA_Department_Audit" },
				{ "adataIdpAudit", "_as_DORDERA_Idp_Audit" },
				{ "adataKpaAudit", "_as_DORDERA_Kpa_Audit" },
				{ "adataKpiAudit", "_as_DORDERA_Kpi_Audit" },
				{ "adataMscoaTreeviewValuesAudit", "_as_DORDERA_MscoaTreeviewValues_Audit" },
				{ "adataVirementBatchAudit", "_as_DORDERA_VirementBatch_Audit" },
				{ "adataOpeningBalanceAudit", "_as_DORDERA_OpeningBalance_Audit" },
				{ "adataSdbipAudit", "_as_DORDERA_Sdbip_Audit" },
				{ "adataSdbipGoalsAudit", "_as_DORDERA_SdbipGoals_Audit" },
				{ "adataCessionTransactionAudit", "_as_DORDERA_CessionTransaction_Audit" },
				{ "adataSegmentModelAudit", "_as_DORDERA_SegmentModel_Audit" },
				{ "adataSegmentSetupExtensionAudit", "_as_DORDERA_SegmentSetupExtension_Audit" },
				{ "adataContractAudit", "_as_DORDERA_Contract_Audit" },
				{ "adataStrategicObjectiveAudit", "_as_DORDERA_StrategicObjective_Audit" },
				{ "adataContractStatusAudit", "_as_DORDERA_ContractStatus_Audit" },
				{ "adataEtblBudgetsExtentionAudit", "_as_DORDERA_EtblBudgetsExtention_Audit" },
				{ "adataRetentionAudit", "_as_DORDERA_Retention_Audit" },
				{ "adataTrCodesExtensionAudit", "_as_DORDERA_TrCodesExtension_Audit" },
				{ "adataKpiRatingAudit", "_as_DORDERA_KpiRating_Audit" },
				{ "adataCompetencyRatingBatchAudit", "_as_DORDERA_CompetencyRatingBatch_Audit" },
				{ "adataVirementSegmentFilterAudit", "_as_DORDERA_VirementSegmentFilter_Audit" },
				{ "adataKpiActualAudit", "_as_DORDERA_KpiActual_Audit" },
				{ "adataAccountsAllVersionsAudit", "_as_DORDERA_AccountsAllVersions_Audit" },
				{ "adataKpiHeaderAudit", "_as_DORDERA_KpiHeader_Audit" },
				{ "adataAccountExtensionAllVersionsAudit", "_as_DORDERA_AccountExtensionAllVersions_Audit" },
				{ "adataSegmentModelAllVersionsAudit", "_as_DORDERA_SegmentModelAllVersions_Audit" },
				{ "adataKpiClassificationAudit", "_as_DORDERA_KpiClassification_Audit" },
				{ "adataContractCategoryAudit", "_as_DORDERA_ContractCategory_Audit" },
				{ "adataKpiPanelAudit", "_as_DORDERA_KpiPanel_Audit" },
				{ "adataContractPartyTypeAudit", "_as_DORDERA_ContractPartyType_Audit" },
				{ "adataPmsPeriodTemplateAudit", "_as_DORDERA_PmsPeriodTemplate_Audit" },
				{ "adataContractTypeAudit", "_as_DORDERA_ContractType_Audit" },
				{ "adataKpiTemplateAudit", "_as_DORDERA_KpiTemplate_Audit" },
				{ "adataPmsPeriodAudit", "_as_DORDERA_PmsPeriod_Audit" },
				{ "adataBudgetTypeAudit", "_as_DORDERA_BudgetType_Audit" },
				{ "adataMtsfAudit", "_as_DORDERA_Mtsf_Audit" },
				{ "adataIudfAudit", "_as_DORDERA_Iudf_Audit" },
				{ "adataCompetencyRatingAudit", "_as_DORDERA_CompetencyRating_Audit" },
				{ "adataBatchAudit", "_as_DORDERA_Batch_Audit" },
				{ "adataAccountExtensionAudit", "_as_DORDERA_AccountExtension_Audit" },
				{ "adataCompetencyGroupAudit", "_as_DORDERA_CompetencyGroup_Audit" },
				{ "adataAreaAudit", "_as_DORDERA_Area_Audit" },
				{ "adataCompetencyAudit", "_as_DORDERA_Competency_Audit" },
				{ "adataB2BAudit", "_as_DORDERA_B2B_Audit" },
				{ "adataBudgetHeaderAudit", "_as_DORDERA_BudgetHeader_Audit" },
				{ "adataBudgetLineAudit", "_as_DORDERA_BudgetLine_Audit" },
				{ "adataBudgetLineUnderlyingDetailLineAudit", "_as_DORDERA_BudgetLineUnderlyingDetailLine_Audit" },
				{ "adataVirementTransactionAudit", "_as_DORDERA_VirementTransaction_Audit" },
				{ "adataBudgetYearAudit", "_as_DORDERA_BudgetYear_Audit" },
				{ "adataVirementLineAudit", "_as_DORDERA_VirementLine_Audit" },
			};

			// Each entry gets its own SQLQueryOptions, so the stores share no column or join
			// lists.
			foreach (KeyValuePair<string, string> audit_table in audit_tables) {
				var table = audit_table.Key;
				var table_name = audit_table.Value;
				if (table != null && table_name != null) {

					SQLQueryOptions auditOverview = new SQLQueryOptions(ModelCoreProviderHelper.CoreFetcher().Database)
					{
						MultiDatabase = true,
						Select = new SelectQueryOption
						{
							From = $"{table_name} au",
						},
					};
					// The left join adds the Username of the user in au.userId. Audit rows whose
					// user is not found are still returned, with a NULL Username.
					auditOverview.Select.Joins.Add(new SQLJoinType { Join = JoinType.LeftJoin, TableName = "UM_User u", LeftColumn = "au.userId", RightColumn = "u.ID" });
					auditOverview.Select.Columns.Add("au.*");
					auditOverview.Select.Columns.Add("u.Username");
					ADataManager.GetInstance().AddDataStore(table, auditOverview);
				}
			}
		}
	}
}
