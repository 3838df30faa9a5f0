/*
 * Handles SdbipGoals through the base controller. Delete refuses when CanDelete finds budget lines
 * with a full-year amount above zero, or virements in status-4 batches, linked to the goals.
 * Otherwise it deletes each budget line of the goals' budget years, then each virement line whose
 * from or to account maps to these goals, and last the goals record. GetByAccountNameAndYear finds
 * goals by account name and period year. When no single match exists, it returns a new object
 * preset with the account's SdbipId and the year.
 */
using Lordenix;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Data;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using TorviVan;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Models.IDP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using System.Web.Http.Results;
using System.Web.Http;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class SdbipGoalsService : BaseController<SdbipGoals>
    {

        /// <summary>
        /// Created once in the constructor and reused by Delete for each line it removes.
        /// </summary>
        public BudgetLineService BudgetLineService { get; }

        public VirementLineService VirementLineService { get; }

        public SdbipGoalsService(LordenixCore core) : base(core) 
        {
            BudgetLineService = new BudgetLineService(Core);
            VirementLineService = new VirementLineService(Core);

        }

        /// <summary>
        /// Unlike the opening balance delete, a failed check throws a ValidationException instead
        /// of returning a failed result.
        /// </summary>
        public override ActionResult<SdbipGoals> Delete(SdbipGoals data)
        {
            //Check if the object can be deleted.
            var errors = CanDelete(data);
            if (errors.HasErrors())
            {
                throw new ValidationException(errors);
            }

            // These queries use the database from ModelCoreProviderHelper.CoreFetcher(), while
            // CanDelete uses Core.Database.
            var db = ModelCoreProviderHelper.CoreFetcher().Database;

            const string sqlTxt = @"
				SELECT * FROM dbo._as_DORDERA_BudgetLine ambl
				WHERE ambl.BudgetYearId IN (
					SELECT ID FROM dbo._as_DORDERA_BudgetYear aeby WHERE aeby.SdbipGoalsId = @SdbipGoalsId
				)";

            var parameters = new Dictionary<string, object>() { { "@SdbipGoalsId", data.ID } };

            // This selects every budget line of the goals' budget years, whatever the amount. When
            // CanDelete passed, none had a FullYearAmount above zero.
            var list = DataAwareObjectHelper.DataTableToList<BudgetLine>(db.FillTable(sqlTxt, parameters));

            foreach (var budget in list)
            {
                BudgetLineService.Delete(budget);
            }


            var db2 = ModelCoreProviderHelper.CoreFetcher().Database;

            // A virement line maps to the goals through its account's SdbipId and its batch's
            // FilterYearId. Unlike CanDelete, there is no batch status filter, so lines in every
            // batch status are removed.
            const string sqlTxt2 = @"SELECT * FROM dbo._as_dordera_VirementLine aevl
				LEFT JOIN dbo._as_DORDERA_VirementBatch aevb ON aevl.VirementBatchId = aevb.ID
				LEFT JOIN dbo._as_DORDERA_AccountExtension FromAccount ON FromAccount.ID = aevl.FromAccountId
				LEFT JOIN dbo._as_DORDERA_AccountExtension ToAccount ON ToAccount.ID = aevl.ToAccountId
				LEFT JOIN dbo._as_DORDERA_SdbipGoals FromGoals ON FromGoals.SdbipId = FromAccount.SdbipId AND FromGoals.YearId = aevb.FilterYearId
				LEFT JOIN dbo._as_DORDERA_SdbipGoals ToGoals ON ToGoals.SdbipId = ToAccount.SdbipId AND ToGoals.YearId = aevb.FilterYearId
				WHERE FromGoals.ID = @ID OR
					ToGoals.ID = @ID
				";

            var parameters2 = new Dictionary<string, object>() {
                { "@ID", data.ID }
            };

            var list2 = DataAwareObjectHelper.DataTableToList<VirementLine>(db2.FillTable(sqlTxt2, parameters2));

            foreach (var virement in list2)
            {
                VirementLineService.Delete(virement);
            }
            // The goals record goes last, after its budget and virement lines.
            return base.Delete(data);
        }
        /// <summary>
        /// Both checks always run, so the caller gets both errors at once.
        /// </summary>
        public override ErrorCollection CanDelete(SdbipGoals data)
        {
            var errors = new ErrorCollection();

            const string sqlTxt = @"
			SELECT * FROM dbo._as_DORDERA_BudgetLine ambl
			WHERE ambl.BudgetYearId IN (
				SELECT ID FROM dbo._as_DORDERA_BudgetYear aeby WHERE aeby.SdbipGoalsId = @SdbipGoalsId
			)
			AND ambl.FullYearAmount > 0";

            var parameters = new Dictionary<string, object>() {
                { "@SdbipGoalsId", data.ID }
            };

            var list = DataAwareObjectHelper.DataTableToList<BudgetLine>(Core.Database.FillTable(sqlTxt, parameters));

            if (list.Any())
            {
                errors.Add(ElriDex.Enums.Severity.Error, $"There are still budgets linked to SDBIP Goals {data.ID}");
            }


            // Only batches with Status 4 block deletion here. Virements in other statuses are
            // deleted by Delete.
            const string sqlTxt2 = @"SELECT * FROM dbo._as_dordera_VirementLine aevl
			LEFT JOIN dbo._as_DORDERA_VirementBatch aevb ON aevl.VirementBatchId = aevb.ID
			LEFT JOIN dbo._as_DORDERA_AccountExtension FromAccount ON FromAccount.ID = aevl.FromAccountId
			LEFT JOIN dbo._as_DORDERA_AccountExtension ToAccount ON ToAccount.ID = aevl.ToAccountId
			LEFT JOIN dbo._as_DORDERA_SdbipGoals FromGoals ON FromGoals.SdbipId = FromAccount.SdbipId AND FromGoals.YearId = aevb.FilterYearId
			LEFT JOIN dbo._as_DORDERA_SdbipGoals ToGoals ON ToGoals.SdbipId = ToAccount.SdbipId AND ToGoals.YearId = aevb.FilterYearId
			WHERE aevb.Status = 4 AND (
				FromGoals.ID = @ID OR
				ToGoals.ID = @ID
			)";

            var parameters2 = new Dictionary<string, object>() {
                { "@ID", data.ID }
            };

            var virements = Core.Database.FillTable(sqlTxt2, parameters2);

            if (virements.Rows.Count > 0)
            {
                errors.Add(ElriDex.Enums.Severity.Error, $"There are virements linked to this sdbip goals {data.ID} which can therefore not be deleted");
            }

            return errors;

        }
        /// <summary>
        /// Rejects a year id of zero or below, a blank name, an unknown year and an unknown account
        /// name before the lookup.
        /// </summary>
        public SdbipGoals GetByAccountNameAndYear(int yearId, string accountName)
        {
            if (yearId <= 0)
                throw new ArgumentOutOfRangeException(nameof(yearId));

            if (string.IsNullOrWhiteSpace(accountName))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(accountName));



            if(!Core.Database.RunScalar<bool>("SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM _etblPeriodYear WHERE idYear = @idYear", 
                new Dictionary<string, object>()
                {
                    { "@idYear", yearId }
                }))
            {
                throw new ValidationException($"The provided periodYearId: {yearId} is not linked to a year in the database");
            }


            if(!Core.Database.RunScalar<bool>($"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM {new AccountExtension(Core).TableName} WHERE Name = @Name",
                new Dictionary<string, object>()
                {
                    { "@Name", accountName }
                }))
            {
                throw new ValidationException($"The provided account: {accountName} is not found in the database");
            }






            // The goals row must have the account's SdbipId and the given YearId.
            var result = Core.Database.FillTable(
                                        $"SELECT SG.* FROM {new SdbipGoals(Core).TableName} SG" +
                                                $"{Environment.NewLine}" +
                                        $"WHERE SG.SdbipId = ( SELECT SdbipId FROM {new AccountExtension(Core).TableName} WHERE Name = @AccountName)" +
                                                $"{Environment.NewLine}" +
                                        $"AND SG.YearId = @YearId"
             , new Dictionary<string, object>()
             {
                    {"@AccountName", accountName },
                    { "@YearId", yearId }
             });

            var sdbipGoals = new SdbipGoals(Core);

            // Exactly one row loads the goals. Zero rows, or more than one, give a new object
            // carrying the account's SdbipId and the year instead.
            if (result.Rows.Count == 1)
            {
                sdbipGoals.LoadFromDataRow(result.Rows[0], true);
            }
            else
            {
                long sdbipId = Core.Database.RunScalar<long>($"SELECT SdbipId FROM {new AccountExtension(Core).TableName} WHERE Name = @Name", 
                    new Dictionary<string, object>() 
                    { 
                        { "@Name", accountName } 
                    });

                sdbipGoals.SdbipId = sdbipId;
                sdbipGoals.YearId = yearId;
            }

            return sdbipGoals;

        }

    }
}
