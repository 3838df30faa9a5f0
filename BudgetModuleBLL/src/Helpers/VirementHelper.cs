/*
 * Builds and applies virements for a batch. It reads segment and node filter options, queries
 * accounts with their budget-line month amounts under the batch's filters, and saves validated
 * lines. Each saved line becomes a pair of offsetting transactions, after which the per-account,
 * per-period virement totals are refreshed. UpdateEtblBudgetExtention sums amounts from the
 * transactions table, so it only reflects transactions already saved by
 * CreateVirementTransactions. Node lookups run against the separate SCOA database; all other
 * queries use the Core database.
 */
using Lordenix;
using Lordenix.Data.Databases;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.DataAwareObject;
using BudgetModule.BLL.Exceptions;
using System.Text;

namespace BudgetModule.BLL.Helpers
{
	public class VirementHelper
	{
		LordenixCore Core;

		public VirementHelper(LordenixCore core)
		{
			this.Core = core;
		}

        public DataAwareCollection<SegmentModel> GetSegmentFilterValues(VirementSegmentFilter filter)
        {
            // The filter's SegmentSetupId is matched against SegmentModel.SegmentNumber, giving
            // every segment value under that setup.
            return new SegmentModel(Core).GetList<SegmentModel>(new Dictionary<string, object> { { nameof(SegmentModel.SegmentNumber), filter.SegmentSetupId } }); 
        }

        public DataTable GetNodeFilterValues(VirementSegmentFilter filter)
        {
            var scoaCore = new ScoaDatabaseHelper(Core).GetScoaDb(Core);
            // Resolves the SCOA table for the filter's version; the next query reads Rows[0][0],
            // so a matching version row must exist.
            var tableName = scoaCore.FillTable("SELECT top 1 ScoaTableName from _as_SCOA_ScoaVersions WHERE InternalVersion = @Version", new Dictionary<string, object> { { "@Version", filter.SCOAVersion } });
            // Nodes are read one level above the filter level, for example FilterOnLevel 3 queries
            // SCOALevel 2.
            var nodes = scoaCore.FillTable($@"SELECT ID, AccountNumber, SCOAFile as segmentNumber, ShortCode as Code, ShortDescription as Description,
				DefinitionDescription as truncatedDescription, BreakDownAllowed
				FROM {tableName.Rows[0][0]} WHERE SCOALevel = @SCOALevel AND SCOAType = @SCOAType", new Dictionary<string, object> { { "@SCOALevel", filter.FilterOnLevel - 1 }, { "@SCOAType", filter.MscoaTreeviewValueName } });
            return nodes;
        }

		public DataTable GetAccountsFromLine(VirementLine line)
		{
            var filters = new VirementSegmentFilter(Core).GetList<VirementSegmentFilter>(new Dictionary<string, object> { { nameof(VirementSegmentFilter.VirementBatchId), line.VirementBatchId } });
            var virement = new VirementBatch(Core).LoadById(line.VirementBatchId);
            var segmentModelTableName = new SegmentModel(Core).TableName;
			StringBuilder query = new StringBuilder();
			// The ten seg joins expose each account segment's description. The WHERE clause keeps
			// accounts whose SDBIP matches the batch's SCOA version and whose year range covers
			// the batch year. Only budget years of the batch's budget type are included.
			query.Append($@"SELECT 
ACC.ID as AccountId, ACC.Name as AccountName, ACC.Description as AccountDescription 
, SDBIP.Code as SDBIPCode, SDBIP.Name as SDBIPName, SDBIP.TotalBudget as SDBIPTotalBudget
, line.FullYearAmount as LineFullYear, line.JanAmount as JanAmount, line.FebAmount as FebAmount
, line.MarAmount as MarAmount, line.AprAmount as AprAmount, line.MayAmount as MayAmount
, line.JunAmount as JunAmount, line.JulAmount as JulAmount, line.AugAmount as AugAmount
, line.SepAmount as SepAmount, line.OctAmount as OctAmount, line.NovAmount as NovAmount
, line.DecAmount as DecAmount
, Goals.YearId as yearId
, seg0.Description as descriptionSegment0, seg1.Description as descriptionSegment1, seg2.Description as descriptionSegment2
, seg3.Description as descriptionSegment3, seg4.Description as descriptionSegment4, seg5.Description as descriptionSegment5
, seg6.Description as descriptionSegment6, seg7.Description as descriptionSegment7, seg8.Description as descriptionSegment8
, seg9.Description as descriptionSegment9
FROM {new AccountExtension(Core).TableName} ACC
LEFT JOIN {new Sdbip(Core).TableName} SDBIP on ACC.SdbipId = SDBIP.ID
LEFT JOIN {new SdbipGoals(Core).TableName} Goals ON Goals.SdbipId = SDBIP.ID AND Goals.YearId = @YearId
LEFT JOIN {new BudgetYear(Core).TableName} Year ON Goals.ID = Year.SdbipGoalsId
LEFT JOIN {new BudgetLine().TableName} Line ON Line.BudgetYearId = Year.ID and Line.AccountExtensionId = ACC.ID
LEFT JOIN {segmentModelTableName} seg0 ON ACC.SegmentModel0Id = seg0.ID
LEFT JOIN {segmentModelTableName} seg1 ON ACC.SegmentModel1Id = seg1.ID
LEFT JOIN {segmentModelTableName} seg2 ON ACC.SegmentModel2Id = seg2.ID
LEFT JOIN {segmentModelTableName} seg3 ON ACC.SegmentModel3Id = seg3.ID
LEFT JOIN {segmentModelTableName} seg4 ON ACC.SegmentModel4Id = seg4.ID
LEFT JOIN {segmentModelTableName} seg5 ON ACC.SegmentModel5Id = seg5.ID
LEFT JOIN {segmentModelTableName} seg6 ON ACC.SegmentModel6Id = seg6.ID
LEFT JOIN {segmentModelTableName} seg7 ON ACC.SegmentModel7Id = seg7.ID
LEFT JOIN {segmentModelTableName} seg8 ON ACC.SegmentModel8Id = seg8.ID
LEFT JOIN {segmentModelTableName} seg9 ON ACC.SegmentModel9Id = seg9.ID
WHERE ACC.AccountId > 0 AND SDBIP.ScoaVersion = @VersionId
AND @YearId >= SDBIP.PeriodYearFromId AND @YearId <= PeriodYearToId
AND Year.BudgetTypeId = @BudgetTypeId");

			Dictionary<string, object> queryParams = new Dictionary<string, object>();
			queryParams.Add("@VersionId", virement.SCOAVersion);
			queryParams.Add("@YearId", virement.FilterYearId);
            queryParams.Add("@BudgetTypeId", virement.BudgetTypeId);

            // Each filter adds one AND condition; parameter names carry the filter ID so several
            // filters never collide.
            foreach (var filter in filters)
			{
				// A NodeId of 0 means no node was chosen, so that filter adds no condition.
				if (filter.NodeId != 0)
				{
					// Called before the filter's MscoaTreeviewValueName and AccountNumber are read
					// below.
					filter.LoadAdditionalFields();
                    var segmentSetup = new SegmentSetupExtension(Core).LoadById(filter.SegmentSetupId);
                    // Level 0 or an EvolutionSegments filter compares the account's segment ID
                    // directly with the chosen node.
                    if ((segmentSetup.FilterOnSegmentLevel) == 0 || (filter.MscoaTreeviewValueName == "EvolutionSegments") )
					{
                        query.AppendLine($" AND ACC.SegmentModel{segmentSetup.idSegmentNo}Id = @filter{filter.ID}");
						queryParams.Add($"@filter{filter.ID}", filter.NodeId);

					}
					else
					{
						// The prefix length grows by 3 per level after a 2-character first level:
						// level 1 gives 2, level 2 gives 5, level 3 gives 8. AccountNumber must
						// have at least that many characters, or Substring throws.
						int SubLength = 2+((segmentSetup.FilterOnSegmentLevel - 1) * 3);
                        query.AppendLine($" AND LEFT(seg{segmentSetup.idSegmentNo}.AccountNumber, {SubLength}) = @AccountNumber{filter.ID}");
						queryParams.Add($"@AccountNumber{filter.ID}", filter.AccountNumber.Substring(0, SubLength));

					}
				}
			}

			return Core.Database.FillTable(query.ToString(), queryParams);

		}

		private long GetSdbipIdFromLine(long accountId)
		{
			 // Returns the account's SdbipId, with a null scalar result turned into 0.
			 return   Convert.ToInt64(Core.Database.RunScalar($"SELECT SdbipId FROM {new AccountExtension(Core).TableName} WHERE ID = @AccountId", new Dictionary<string, object> { { "@AccountId", accountId } }) ?? 0);
		}

		public void SaveVirementLines(long virementBatchId, IEnumerable<VirementLine> lines)
		{
			
			var virement = new VirementBatch().LoadById(virementBatchId);
            // The batch's workflow state is checked once, before any line is validated or saved.
            if (virement.CheckValidFlowStatus() == false)
                throw new BudgetModuleException("Virement lines cannot be saved when the batch it belongs to is in workflow status Pending or Approved");
            VirementValidationHelper validationHelper = new VirementValidationHelper(Core);

			// Lines are validated and saved one at a time, so lines saved before a failing line
			// stay saved.
			foreach (VirementLine line in lines)
			{
                validationHelper.ValidateVirementLine(line);
				line.VirementBatchId = virementBatchId;
				line.Save(false);
			}
		}

		public IEnumerable<VirementTransaction> CreateVirementTransactions(VirementBatch virement)
		{
			List<VirementTransaction> transactions = new List<VirementTransaction>();
			foreach (VirementLine line in virement.VirementLines)
			{

				string query = $"SELECT COUNT(*) FROM {new VirementTransaction(Core).TableName}\r\nWHERE VirementLineId = @lineId";
				var params1 = new Dictionary<string, object>
				{
					{"@lineId", line.ID }
				};
				// Lines that already have transactions are skipped, so calling this again for the
				// same batch creates none twice. The returned list holds only the transactions
				// made in this call.
				int recordCount = Core.Database.RunScalar<int>(query, params1);
				if (recordCount == 0)
				{
					// The from side gets the negated amount and the to side the positive amount. A
					// line of 500 yields -500 on the from account and +500 on the to account, so
					// each pair nets to zero. Each side carries its own date, period, SDBIP and
					// budget year.
					VirementTransaction transaction = new VirementTransaction(Core)
					{
						AccountId = new AccountExtension(Core).LoadById(line.FromAccountId).AccountId,
                        Amount = -line.Amount,
						Description = line.Description,
						Reference = line.Reference,
						SdbipId = GetSdbipIdFromLine(line.FromAccountId),
						VirementBatchId = virement.ID,
						VirementDate = line.FromDate,
						VirementLineId = line.ID,
						BudgetYearId = new BudgetHelper(Core).GetBudgetYearId(line.FromAccountId, virement.BudgetTypeId, (int)virement.FilterYearId),
						BudgetTypeId = virement.BudgetTypeId,
						PeriodId = line.FromPeriod
					};
					transaction.Save(false);
					transactions.Add(transaction);

					VirementTransaction toTransaction = new VirementTransaction(Core)
					{
						AccountId = new AccountExtension(Core).LoadById(line.ToAccountId).AccountId,
						Amount = line.Amount,
						Description = line.Description,
						Reference = line.Reference,
						SdbipId = GetSdbipIdFromLine(line.ToAccountId),
						VirementBatchId = virement.ID,
						VirementDate = line.ToDate,
						VirementLineId = line.ID,
						BudgetYearId = new BudgetHelper(Core).GetBudgetYearId(line.ToAccountId, virement.BudgetTypeId, (int)virement.FilterYearId),
						BudgetTypeId = virement.BudgetTypeId,
						PeriodId = line.ToPeriod
					};
					toTransaction.Save(false);
					transactions.Add(toTransaction);
				}
			}
			return transactions;
		}

		private void SetTotalVirementEtblBudgetExtention(long accountId, int periodId, long budgetTypeId, long authenticatedUserId)
		{

			// Ensures an _etblBudgets row exists for the account's AccountId and period, then
			// stores the recomputed virement total on its extension row for the budget type.
			var budgetAccExt = new AccountExtension(Core).LoadById(accountId);

			// -1 marks that no budget row exists yet for this account and period.
			var etblBudgetsId = Convert.ToInt32(Core.Database.RunScalar($"SELECT idBudgets FROM _etblBudgets WHERE\r\niBudgetAccountID = @iBudgetAccountID\r\nAND iBudgetPeriodID = @iBudgetPeriodID", new Dictionary<string, object>
			{
				{ "@iBudgetAccountID", budgetAccExt.AccountId },
				{ "@iBudgetPeriodID", periodId }
			}) ?? -1);

			if (etblBudgetsId == -1)
			{
				// Inserts a zero budget and reads back its new idBudgets, so the extension row can
				// refer to it.
				new BudgetHelper(Core).InsertBudgetIntoEvolution(budgetAccExt.AccountId, periodId, budgetAccExt.AccountType, 0, authenticatedUserId);
				etblBudgetsId = Core.Database.RunScalar<int>($"SELECT idBudgets FROM _etblBudgets WHERE\r\niBudgetAccountID = @iBudgetAccountID\r\nAND iBudgetPeriodID = @iBudgetPeriodID", new Dictionary<string, object>
				{
					{ "@iBudgetAccountID", budgetAccExt.AccountId },
					{ "@iBudgetPeriodID", periodId }
				});
			}

			var etbl_budgetExtentionData = new EtblBudgetsExtention(Core).GetList<EtblBudgetsExtention>(new Dictionary<string, object> { { nameof(EtblBudgetsExtention.BudgetTypeId), budgetTypeId }, { nameof(EtblBudgetsExtention.IdBudgets), etblBudgetsId } });

			var etblRow = etbl_budgetExtentionData.FirstOrDefault();
			if (etblRow == null)
			{
				// A new extension row starts with zero budget and zero virement total.
				etblRow = new EtblBudgetsExtention(Core) { BudgetTypeId = budgetTypeId, IdBudgets = etblBudgetsId, BudgetAmount = 0m, SumTotalVirement = 0m };
			}

			// The total is recomputed from all transactions for this budget type, account and
			// period, not incremented. Running it twice gives the same value, and a null sum is
			// stored as 0.
			var sumTotalVirement = Core.Database.RunScalar($"SELECT SUM(Amount) AS SumVirements FROM { new VirementTransaction(Core).TableName}\r\nWHERE BudgetTypeId = @BudgetTypeId\r\nAND AccountId = @AccountId\r\nAND PeriodId = @PeriodId", new Dictionary<string, object>
			{
				{"@BudgetTypeId", budgetTypeId },
				{"@AccountId", budgetAccExt.AccountId },
				{"@PeriodId", periodId }
			}) ?? 0;
			etblRow.SumTotalVirement = Convert.ToDecimal(sumTotalVirement);
			etblRow.Save(false);
		}

		public void UpdateEtblBudgetExtention(VirementBatch virement, long authenticatedUserId)
		{
			// Both sides of every line are refreshed. An account and period shared by several
			// lines is recomputed more than once, with the same result each time.
			foreach (VirementLine line in virement.VirementLines)
			{

				SetTotalVirementEtblBudgetExtention(line.FromAccountId, line.FromPeriod, virement.BudgetTypeId, authenticatedUserId);
				SetTotalVirementEtblBudgetExtention(line.ToAccountId, line.ToPeriod, virement.BudgetTypeId, authenticatedUserId);
			}
		}

		public BudgetYear GetBudgetYears(int yearId, long budgetTypeId)
		{
			var budgetYear = new BudgetYear(Core);
            // Takes the first budget year whose goals match the year and whose budget type
            // matches; returns null if there is none.
            var year = Core.Database.FillTable($@"SELECT y.* FROM {budgetYear.TableName} y
	LEFT JOIN {new SdbipGoals(Core).TableName} g ON y.SdbipGoalsId = g.ID
	WHERE g.YearId = @YearId AND y.BudgetTypeId = @BudgetTypeId", new Dictionary<string, object> { { "@YearId", yearId }, { "@BudgetTypeId", budgetTypeId } });
			if (year.Rows.Count > 0)
			{
				budgetYear.LoadFromDataRow(year.Rows[0], true);
				return budgetYear;
			}
			return null;
		}
	}
}
