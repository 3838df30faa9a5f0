/*
 * Serves two read-only report endpoints that return JSON. One lists account extensions filtered by
 * status. The other runs a raw SQL join that pairs the latest version of each SDBIP record with
 * its account, budget line, budget year, goal and header data. Table names in that SQL come from
 * each model's TableName, so they follow the model mapping rather than being written out
 * literally.
 */
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.Budgeting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [RoutePrefix("api/DORDERAReport")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class DorderaReportController : BaseApiController
    {
        [HttpGet]
        [Route("GetScoaReport")]
        [Authorization("6524d81b-c3a1-4059-a487-45928ad4725a")]
        public HttpResponseMessage GetScoaReport()
        {
            // Returns only accounts with status New.
            var accounts = new AccountExtension(Core).GetList<AccountExtension>(new Dictionary<string, object>
            {
                { "Status", Enums.AccountStatus.New}
            });

            return JsonResponse(accounts);
        }

        [HttpGet]
        [Route("GetOldNewReport")]
        [Authorization("871df229-7126-4eb8-b00a-51b3aec69871")]
        public HttpResponseMessage GetOldNewReport()
        {
            // The derived table keeps one row per ID and Code with the highest InternalVersion,
            // and the inner join drops every older version; for ID 7 and Code A with versions 1, 2
            // and 3, only the version 3 row survives. The WHERE test on goal.YearId removes any
            // row whose left-join chain did not reach a goal, so only the header join can still
            // leave nulls.
            var sql =
                $@"SELECT acc.Name as Account, acc.[Description], line.[FullYearAmount] as Budget, OldAccount, OldDescription, OldBudget, YearDescription 
FROM {new Sdbip().TableName} sdbipUnique
INNER JOIN
	(SELECT[Code], [ID], MAX(InternalVersion) AS InternalVersion FROM {new Sdbip().TableName} GROUP BY[ID], [Code]) groupedSDBIP
	ON sdbipUnique.[ID] = groupedSDBIP.[ID] AND sdbipUnique.[Code] = groupedSDBIP.[Code] AND sdbipUnique.InternalVersion = groupedSDBIP.InternalVersion
LEFT JOIN {new AccountExtension(Core).TableName} acc on sdbipUnique.ID = acc.SdbipId
LEFT JOIN {new BudgetLine().TableName} line on acc.ID = line.AccountExtensionId
LEFT JOIN {new BudgetYear().TableName} year on line.BudgetYearId = year.ID
LEFT JOIN {new SdbipGoals().TableName} goal on year.SdbipGoalsId = goal.ID
LEFT JOIN {new BudgetHeader().TableName} head on year.BudgetHeaderId = head.ID
WHERE goal.YearId IS NOT NULL";

            // The query runs on the database reached through
            // ModelCoreProviderHelper.CoreFetcher(), not through the controller's Core property.
            var result = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);

            return JsonResponse(result);
        }
   }
}
