/*
 * Serves funding grants, each tied to a SCOA version and a segment GUID, together with how much
 * budget is allocated to that segment. An allocation is the sum of budget line full-year amounts,
 * reached by joining budget line, account extension and segment model. The budget years counted
 * depend on the caller. Both Get overloads filter in SQL by the CurrentBudgetYear and
 * ActiveBudgetTypeId municipal settings. UpdateGrantsWithAllocation uses the current year and the
 * IsActiveBudget flag. GetAllFundingAllocations takes the year and type as arguments. Save acts as
 * an upsert keyed on SCOA version plus segment.
 */
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BudgetModule.BLL.Services.Budgeting
{
    public class FundingGrantService : BaseController<FundingGrant>
    {
        public FundingGrantService(LordenixCore core) : base(core)
        { }

        #region GetQueries
        /// <summary>
        /// The grouped subquery is outer-joined, so every grant appears, and COALESCE turns a grant
        /// with no matching lines into 0. If a setting row is absent, its scalar subquery yields
        /// NULL, which matches no budget year, so every grant then shows 0.
        /// </summary>
        private string GetFundingGrantsQuery
        {
            get
            {
                return $@"SELECT FG.[ID]
	, FG.[CreationDate]
	, FG.[LastUpdateDate]
	, FG.[SCOAVersion]
	, FG.[SegmentId]
	, FG.[Grant]
	, COALESCE(FA.AllocatedAmount, 0) AS AllocatedAmount
FROM {new FundingGrant(Core).TableName} FG
LEFT JOIN (
	SELECT FG.[ID]
		, SUM(BL.[FullYearAmount]) AS AllocatedAmount
	FROM {new FundingGrant(Core).TableName} FG
	LEFT JOIN {new SegmentModel(Core).TableName} SM ON FG.SegmentId = SM.NodeGuid
	LEFT JOIN {new AccountExtension(Core).TableName} AE ON AE.SegmentModel2Id = SM.ID
	LEFT JOIN {new BudgetLine(Core).TableName} BL ON AE.ID = BL.AccountExtensionId
	LEFT JOIN {new BudgetYear(Core).TableName} BUY ON BL.BudgetYearId = BUY.ID
	WHERE BUY.YearId = ( SELECT COALESCE(CAST([Value] AS INT), 0) FROM _as_DORDERA_MunicipalSettings WHERE [Name] = 'CurrentBudgetYear' )
		AND BUY.BudgetTypeId = ( SELECT COALESCE(CAST([Value] AS INT), 0) FROM _as_DORDERA_MunicipalSettings WHERE [Name] = 'ActiveBudgetTypeId' )
	GROUP BY FG.[ID]
) FA ON FG.ID = FA.ID";
            }
        }

        /// <summary>
        /// The subquery is already closed, so this WHERE filters the outer FG alias only.
        /// </summary>
        private string GetFundingGrantByIDQuery
        {
            get
            {
                return GetFundingGrantsQuery + $@"
WHERE FG.ID = @ID";
            }
        }

        /// <summary>
        /// This differs from the grant queries by selecting active budgets through IsActiveBudget =
        /// 1 instead of the ActiveBudgetTypeId setting. Lines whose segment model is missing
        /// collapse into one NULL SegmentId group.
        /// </summary>
        private string GetAllocatedAmountsPerSegment
        {
            get
            {
                return @"SELECT SM.NodeGuid AS SegmentId
	 , SUM(BL.[FullYearAmount]) AS AllocatedAmount
FROM _as_DORDERA_BudgetLine BL
LEFT JOIN _as_DORDERA_BudgetYear BUY ON BL.BudgetYearId = BUY.ID
LEFT JOIN _as_DORDERA_AccountExtension AE ON AE.ID = BL.AccountExtensionId
LEFT JOIN _as_DORDERA_SegmentModel SM ON AE.SegmentModel2Id = SM.ID
WHERE BUY.YearId = ( SELECT COALESCE(CAST([Value] AS INT), 0) FROM _as_DORDERA_MunicipalSettings WHERE [Name] = 'CurrentBudgetYear' )
		AND BUY.IsActiveBudget = 1
GROUP BY SM.NodeGuid";
            }
        }
        #endregion

        #region IBaseController implementation
        public override ActionResult<IEnumerable<FundingGrant>> Get()
        {
            try
            {
                return ActionResultHelpers.ReturnValid<IEnumerable<FundingGrant>>(Core.Database.FillTable(GetFundingGrantsQuery).AsEnumerable().Select(row =>
                {
                    FundingGrant fundingGrant = new FundingGrant();
                    fundingGrant.LoadFromDataRow(row);
                    // AllocatedAmount comes from the computed query column rather than the table,
                    // so it is copied separately after LoadFromDataRow.
                    fundingGrant.AllocatedAmount = row.FieldOrDefault<double>("AllocatedAmount");
                    return fundingGrant;
                }));
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException<IEnumerable<FundingGrant>>(null, e);
            }
        }

        public override ActionResult<FundingGrant> Get(long id)
        {
            FundingGrant fundingGrant = null;
            // Ids of zero or below are rejected before any query runs.
            if (id <= 0)
            {
                return ActionResultHelpers.ReturnFailedMessage(fundingGrant, "The provided id was invalid. Please contact an administrator if the error persists.");
            }

            try
            {
                var grantTbl = Core.Database.FillTable(GetFundingGrantByIDQuery, new Dictionary<string, object>()
                {
                    { "@ID", id }
                });

                // The grant is filtered by ID, yet more than one row is reported as ambiguous
                // instead of taking the first.
                if (grantTbl.Rows.Count > 1)
                {
                    return ActionResultHelpers.ReturnFailedMessage(fundingGrant, "Ambiguous data was found. Please contact an administrator if the error persists.");
                }
                else if (grantTbl.Rows.Count == 0)
                {
                    return ActionResultHelpers.ReturnFailedMessage(fundingGrant, "No data was found. Please contact an administrator if the error persists.");
                }

                fundingGrant = new FundingGrant(Core);
                fundingGrant.LoadFromDataRow(grantTbl.Rows[0]);
                fundingGrant.AllocatedAmount = grantTbl.Rows[0].FieldOrDefault<double>("AllocatedAmount");

                return ActionResultHelpers.ReturnValid(fundingGrant);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException(fundingGrant, e);
            }
        }
        #endregion

        /// <summary>
        /// Each segment row is matched to the first grant with that SegmentId. Grants without a row
        /// keep their current AllocatedAmount. If two grants share a segment, only the first gets
        /// the amount. For example, rows A=500 and B=200 with grants [A, C] set A to 500, leave C
        /// unchanged and ignore B. The same sequence is returned.
        /// </summary>
        public IEnumerable<FundingGrant> UpdateGrantsWithAllocation(IEnumerable<FundingGrant> grants)
        {
            var allocatedAmountsTbl = Core.Database.FillTable(GetAllocatedAmountsPerSegment, new Dictionary<string, object>());
            foreach(DataRow row in allocatedAmountsTbl.Rows)
            {
                Guid segmentId = row.FieldOrDefault<Guid>("SegmentId");
                FundingGrant fundingGrant = grants.FirstOrDefault(gr => gr.SegmentId == segmentId);
                if (fundingGrant != null)
                {
                    fundingGrant.AllocatedAmount = row.FieldOrDefault<double>("AllocatedAmount");
                }
            }

            return grants;
        }

        /// <summary>
        /// Builds one FundingAllocation per grant of the given SCOA version, in the order GetList
        /// returns them.
        /// </summary>
        public IEnumerable<FundingAllocation> GetAllFundingAllocations(int scoaVersion, int currentYear, int activeBudgetType)
        {
            var result = new List<FundingAllocation>();
            var fundingGrant = new FundingGrant(Core);

            var fundingGrants = fundingGrant.GetList<FundingGrant>(new Dictionary<string, object>()
            {
                { "SCOAVersion", scoaVersion }
            });

            foreach (var grant in fundingGrants)
            {
                IEnumerable<BudgetLine> budgetLines;
                double amount;
                GetActiveBudgetForFundingSegment(currentYear, activeBudgetType, grant.SegmentId, out budgetLines, out amount);
                result.Add(new FundingAllocation(grant.ID, amount, budgetLines));
            }
            
            return result.AsEnumerable();
        }

        /// <summary>
        /// Uses the same join as the SQL allocation, but returns the matching lines and sums them
        /// in code for the given year and budget type.
        /// </summary>
        public void GetActiveBudgetForFundingSegment(int currentYear, int activeBudgetType, Guid segmentId, out IEnumerable<BudgetLine> budgetLines, out double amount)
        {
            budgetLines = DataAwareObjectHelper.DataTableToList<BudgetLine>(
                Core.Database.FillTable(
                    @"SELECT ambl.* FROM dbo._as_DORDERA_BudgetLine ambl
					LEFT JOIN dbo._as_DORDERA_BudgetYear amby ON ambl.BudgetYearId = amby.Id
					LEFT JOIN dbo._as_DORDERA_AccountExtension amae ON ambl.AccountExtensionId = amae.ID
					LEFT JOIN dbo._as_DORDERA_SegmentModel amsm ON amae.SegmentModel2Id = amsm.ID
					WHERE amsm.NodeGuid = @ScoaId
						AND amby.YearId = @CurrentYear
						AND amby.BudgetTypeId = @ActiveBudgetType",
                    new Dictionary<string, object>()
                    {
                        {"@ScoaId", segmentId},
                        {"@CurrentYear", currentYear},
                        {"@ActiveBudgetType", activeBudgetType}
                    }));

            // For example, lines of 1000 and 250.5 give 1250.5, and no lines give 0.
            amount = budgetLines.Any() ? (double)budgetLines.Sum(bl => bl.FullYearAmount) : 0;
        }

        public override ActionResult<FundingGrant> Save(FundingGrant data)
        {
            try
            {
                if (data == null)
                {
                    return ActionResultHelpers.ReturnFailedMessage(data, "The data provided for saving is not set. Please contact support if the error persists.");
                }

                // The pair of SCOAVersion and SegmentId identifies a grant, so a second save for
                // the same pair updates the existing record instead of inserting another.
                FundingGrant exists = new FundingGrant(Core).GetList<FundingGrant>(new Dictionary<string, object>()
                {
                    { "SCOAVersion", data.SCOAVersion },
                    { "SegmentId", data.SegmentId }
                }).FirstOrDefault();

                if (exists != null)
                {
                    // Only Grant is copied from the incoming data. Other fields on data are
                    // ignored, and the row keeps its existing ID.
                    exists.Grant = data.Grant;
                    return base.Save(exists);
                }

                // No grant exists yet for this pair, so data is saved as given.
                return base.Save(data);
            }
            catch (Exception e)
            {
                return ActionResultHelpers.ReturnFailedException(data, e);
            }
        }
    }
}
