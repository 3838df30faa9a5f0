/*
 * Creates ledger accounts for the account extensions of one SDBIP or opening balance, or for all
 * of them, and reads report categories, segments and breakdown segments through Core.Database.
 * Both creation paths follow the same order. MscoaHelper.SetAccountStatus sets each account's
 * status, accounts that are InUse or Created are skipped, AccountService.CreateAccount runs, and
 * the account is then marked Created and saved. GetAccountsStatus first checks the user's
 * department against the SDBIP, then validates the accounts and loads their IUDF and MTSF fields.
 */
using Lordenix;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Data;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.Budgeting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class MscoaService
    {
        /// <summary>
        /// The one core that every helper, service and query in this class is built on.
        /// </summary>
        private readonly LordenixCore Core;

        public MscoaService(LordenixCore core)
        {
            Core = core;
        }

        /// <summary>
        /// Exactly one of the two ids must be nonzero, because zero means "not given". For example,
        /// sdbipId 5 with openingBalanceId 0 loads the accounts whose SdbipId is 5.
        /// </summary>
        public void CreateAccountsForObject(long sdbipId = 0, long openingBalanceId = 0)
        {
            if (sdbipId == 0 && openingBalanceId == 0)
                throw new BudgetModuleException("No object was specified on which the accounts should be created");

            if (sdbipId != 0 && openingBalanceId != 0)
                throw new BudgetModuleException("Cannot create accounts for both SDBIP and Opening Balance");


            // The filter column is SdbipId when sdbipId is above zero, and OpeningBalanceId
            // otherwise. The filter value is the matching id.
            var accounts = new AccountExtension(Core)
                  .GetList<AccountExtension>(new Dictionary<string, object>() { { (sdbipId > 0 ? nameof(AccountExtension.SdbipId) : nameof(AccountExtension.OpeningBalanceId)), sdbipId > 0 ? sdbipId : openingBalanceId } })
                  .ToList();

            // An empty result stops the call with a not-found error, so nothing is created.
            if(accounts == null || accounts.Any() == false)
            {
                throw new BudgetModuleNotFoundException("accounts", string.Format("No accounts were found for {0} with id {1}",( sdbipId > 0) ? "SDBIP" : "opening balance", sdbipId > 0 ? sdbipId : openingBalanceId));
            }

            var helper = new MscoaHelper(Core);

            // Skipping InUse and Created accounts means a second call does not create an account
            // it already created. The filter is lazy and only runs when the loop below reads it.
            var validatedAccounts = helper.SetAccountStatus(accounts).Where(acc => acc.Status != Enums.Enums.AccountStatus.InUse &&
                                                                                   acc.Status != Enums.Enums.AccountStatus.Created);

            foreach(var account in validatedAccounts)
            {
                // The status is set only after CreateAccount returns. If it throws, this account
                // stays unmarked and the accounts after it are not processed.
                new AccountService(Core).CreateAccount(account);

                account.Status = Enums.Enums.AccountStatus.Created;
                account.Save(false);
            }

        }

        public DataTable GetReportCategories()
        {
            // Returns the id and code of every row in the report category table, with no filter.
            var sql = "select idReportCategory, cCode from _etblGLReportCategory";

            return Core.Database.FillTable(sql);
        }

        /// <summary>
        /// fromMapping picks the SegmentModelAllVersions table instead of the SegmentModel table.
        /// Rows must match both the node guid and the SCOA version.
        /// </summary>
        public DataTable GetBreakdownSegments(bool fromMapping, SegmentModel segment)
        {

            var sql = @"select *
				from " + (fromMapping ? new SegmentModelAllVersions(Core).TableName : new SegmentModel().TableName) + @"
				where NodeGuid = @NodeGuid
				and SCOAVersion = @SCOAVersion";

            var parameters = new Dictionary<string, object>
			{
				{ "@NodeGuid", segment.NodeGuid },
				{ "@SCOAVersion", segment.SCOAVersion }
			};
            return Core.Database.FillTable(sql, parameters);
        }

        /// <summary>
        /// Changes the passed segment itself and returns it, since breakDown is the same reference.
        /// Existing children are read highest number first, and the next number follows the top
        /// one. For example, Code "A100" whose highest child number is 2 becomes number 3 with code
        /// "A100-3".
        /// </summary>
        public SegmentModel GetBreakdownSegment(SegmentModel segment)
        {
            var breakDown = segment;
            var sql = @"select * from " + new SegmentModelAllVersions(Core).TableName + @" where BreakDownSegmentParentGuid = @BreakDownSegmentParentGuid 
order by InternalBreakDownNumber desc";
            var parameters = new Dictionary<string, object>()
            {
                { "@BreakDownSegmentParentGuid", segment.NodeGuid },
                { "@SCOAVersion", segment.SCOAVersion }

            };

            var breakdowns = Core.Database.FillTable(sql,parameters);

            // With no existing children the first breakdown gets number 1, for example "A100-1".
            breakDown.InternalBreakDownNumber = 1;

            if (breakdowns.Rows.Count > 0)
            {
                breakDown.InternalBreakDownNumber = breakdowns.Rows[0].FieldOrDefault<int>("InternalBreakDownNumber") + 1;
            }

            breakDown.BreakDownAllowed = "No";
            // The parent guid is the segment's own NodeGuid. The NodeGuid itself is left
            // unchanged.
            breakDown.BreakDownSegmentParentGuid = segment.NodeGuid;

            var breakNumber = breakDown.InternalBreakDownNumber.ToString();

            breakDown.Code = segment.Code + "-" + breakNumber;

            return breakDown;
        }

        /// <summary>
        /// The department check runs only when OnlyCreateAccountsPerDepartment is on and the user
        /// lacks the given permission. Only the first account's SDBIP is compared, so the sequence
        /// must not be empty.
        /// </summary>
        public IEnumerable<AccountExtension> GetAccountsStatus(IEnumerable<AccountExtension> accounts, Lordenix.Security.UserManagement.IUser user, Guid alwaysCreatePermission)
        {
            var settings = new Models.Settings(Core);
            settings.Load();

            var onlySdbip = settings.OnlyCreateAccountsPerDepartment;

            var hasPermission = user.HasPermission(alwaysCreatePermission);

            if(onlySdbip && hasPermission == false)
            {
                var employee = new Models.Employee(Core).GetByUserId(user.ID);
                if (employee == null)
                    throw new BudgetModuleException("No employee found for this user id");

                var department = new Models.IDP.Department(Core).LoadById(employee.DepartmentId);


                // A user from another department passes only when their department's code is
                // "ALL". A department that did not load has a null code and is rejected.
                if(accounts.First().Sdbip.ResponsibleDepartmentId != employee.DepartmentId)
                {
                    if (department?.Code != "ALL")
                        throw new BudgetModuleException("User cannot create accounts for a department other than its own.");
                }
            }

            // Validation runs first, loading any segment the account lacks, and field loading then
            // reads the loaded accounts. The returned sequence is the one from ValidateAccounts.
            accounts = new AccountValidationHelper(Core).ValidateAccounts(accounts);

            // Each account gets its own AccountService, and the accounts are handled in parallel.
            Parallel.ForEach(accounts, account =>
            {
                new AccountService(Core).LoadIudfAndMtsfFields(account);
            });

            return accounts;
        }

        /// <summary>
        /// Checks every account before creating any. If any not-yet-Created account still has
        /// validation messages, or any account is InUse, one exception lists all of them and
        /// nothing is created.
        /// </summary>
        public void ApproveAllAccounts()
        {
            var accountQuery = new AccountExtension(Core);

            var accounts = accountQuery.GetList<AccountExtension>();
            var validatedAccounts = new AccountValidationHelper(Core).ValidateAccounts(accounts);

            // An SdbipId of zero or below marks the account as belonging to an opening balance, so
            // the message names that object's code.
            var errors = validatedAccounts.
                         Where(account => account.Status != Enums.Enums.AccountStatus.Created && account.ValidationMessages.Count > 0).
                         Select(account => account.SdbipId <= 0 ? "Opening balance with code: <strong>" + account.OpeningBalance?.Code + "</strong> still has some invalid accounts" :
                                                                   "SDBIP with code: <strong>" + account.Sdbip?.Code + "</strong> still has some invalid accounts")
                         .ToList();



            // Status is set after validation, so the InUse check below and the creation loop use
            // the fresh status.
            validatedAccounts = new MscoaHelper(Core).SetAccountStatus(validatedAccounts);

            errors.AddRange(validatedAccounts.
                         Where(account => account.Status == Enums.Enums.AccountStatus.InUse).
                         Select(account => account.SdbipId <= 0 ? "Opening balance with code: <strong>" + account.OpeningBalance?.Code + "</strong> still has some accounts that are in use" :
                                                                   "SDBIP with code: <strong>" + account.Sdbip?.Code + "</strong> still has some accounts that are in use")
                          .ToList());


            if (errors.Count > 0)
            {
                // Distinct collapses repeated messages. For example, three invalid accounts of one
                // SDBIP give a single entry.
                throw new BudgetModuleException(string.Join(", ", errors.Distinct()));
            }

            foreach(var account in validatedAccounts.Where(acc => acc.Status != Enums.Enums.AccountStatus.InUse && 
                                                                   acc.Status != Enums.Enums.AccountStatus.Created))
            {
                new AccountService(Core).CreateAccount(account);

                account.Status = Enums.Enums.AccountStatus.Created;
                account.Save(false);
            }
        }


        /// <summary>
        /// Returns the rows of _etblGLSegment for the setting's idSegmentNo.
        /// </summary>
        public DataTable GetSegmentsFromEvolution(SegmentSetupExtension setting)
        {
            var sql = " select * from _etblGLSegment where iSegmentNo = @segmentNo";

            var parameters = new Dictionary<string, object>()
            {
                { "@segmentNo", setting.idSegmentNo }
            };

            return Core.Database.FillTable(sql, parameters);
        }
    }
}
