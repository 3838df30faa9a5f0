/*
 * Builds flat schedule tables of KPI actuals, joined to their period, KPI, KPI header, creating
 * user and the user who entered the actual. Column aliases are prefixed with their source
 * (Actual_, Period_, Kpi_, Rating_) so callers can tell the fields apart. GetSchedules returns
 * every actual, while GetSchedulesBySdbip keeps only those whose header belongs to one Sdbip. The
 * class is static and holds no core, so both methods run their SQL through the core from
 * ModelCoreProviderHelper.CoreFetcher. Own and panel ratings are averaged per actual in
 * subqueries, not read from joined rows.
 */
#region

using System.Collections.Generic;
using System.Data;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Models.PMS;

#endregion

namespace BudgetModule.BLL.Services.PMS
{
	public static class KpiScheduleService
	{
		public static DataTable GetSchedules()
		{
			// The audit join adds no columns; DISTINCT folds together the identical rows that
			// several matching insert audit rows would produce. For ValueType 1 or 2, the variance
			// is Target minus ActualAchieved as decimals, with text that will not cast counted as
			// 0: a target of 10 and an achieved value of 7 give "3". For ValueType 3 it is the day
			// count from Target to ActualAchieved, so a target five days before the achieved date
			// gives "5". An empty or NULL ActualAchieved fails the != '' test and gives an empty
			// string.
			string baseQuery =
								@"SELECT DISTINCT A.ID AS ActualId
									,P.ID AS PeriodId
									,A.KpiId AS 'Actual_KpiId'
									,A.Target AS 'Actual_Target'
									,A.EstimatedBudget AS 'Actual_EstimatedBudget'
									,A.ActualBudget AS 'Actual_ActualBudget'
									,A.ActualAchieved AS 'Actual_ActualAchieved'
									,A.ActualCost AS 'Actual_ActualCost'
									,A.Achieved AS 'Actual_Achieved'
									,'Actual_Variance' = CASE WHEN KH.ValueType IN (1,2) and A.ActualAchieved != '' THEN CAST(COALESCE(TRY_CAST(A.Target AS decimal), 0) - COALESCE(TRY_CAST(A.ActualAchieved as decimal), 0) as varchar)
										WHEN KH.ValueType = 3 AND A.ActualAchieved != '' THEN cast(DATEDIFF(D, CAST(A.Target as date), CAST(A.ActualAchieved as date)) as varchar)
										ELSE ''
										END
									,A.ReasonForVariance AS 'Actual_ReasonForVariance'
									,A.CorrectiveMeasure AS 'Actual_CorrectiveMeasure'
									--,A.Status AS 'Actual_Status'
									,K.PortfolioOfEvidence AS 'Kpi_PortfolioOfEvidence'
									,A.PoeCompleted AS 'Actual_PoeCompleted'
									,P.Name AS 'Period_Name'
									,P.DueDate AS 'Period_DueDate'					
									,P.Blocked AS 'Period_Blocked'					
									,P.YearId AS 'Period_YearId'					
									,P.OwnRatingRequired AS 'Period_OwnRatingRequired'		
									,P.PanelRatingRequired AS 'Period_PanelRatingRequired'		
									,P.PmsPeriodTemplateId AS 'Period_PmsPeriodTemplateId'		
									,P.Sequence AS 'Period_Sequence'					
									,P.PeriodEndDate AS 'Period_PeriodEndDate'
									,'Rating_OwnRating' = ( SELECT AVG(R.Rating) FROM " + new KpiRating().TableName + @" R WHERE R.KpiActualId = A.ID AND R.isOwnRating = 1 )
									,'Rating_PanelRating' = ( SELECT AVG(R.Rating) FROM " + new KpiRating().TableName + @" R WHERE R.KpiActualId = A.ID AND R.isOwnRating = 0 )
									,U.Username AS 'Actual_CreatedUser'
									,A.CreationDate AS 'Actual_CreatedDateTime'
									,EAU.Username AS 'Actual_UserEnteredActual'
									,A.ActualEditedDate AS 'Actual_DateTimeActual'
								FROM " + new KpiActual().TableName + @" A
								LEFT JOIN " + new PmsPeriod().TableName + @" P ON P.ID = A.PmsPeriodId
								LEFT JOIN " + new KpiActual().TableName + @"_Audit  AA ON AA.PmsPeriodId = A.PmsPeriodId AND AA.KpiId = A.KpiId AND AA.AuditActionType = 'insert'
								LEFT JOIN UM_User U ON U.ID = A.CreatedUserId
								LEFT JOIN UM_User EAU ON EAU.ID = A.EnteredActualUserId
								LEFT JOIN " + new Kpi().TableName + @" K ON K.ID = A.KpiId
								LEFT JOIN " + new KpiHeader().TableName + @" KH ON KH.ID = K.KpiHeaderId";
			// The query has no parameters; table names are the only values put into its text.
			return ModelCoreProviderHelper.CoreFetcher().Database.FillTable( baseQuery );
		}


		public static DataTable GetSchedulesBySdbip( long id )
		{
			// This is the same column set as GetSchedules. The GROUP BY lists every selected
			// column, plus KH.ValueType, which the variance CASE uses, so it folds duplicate
			// audit-join rows the way DISTINCT does above. Grouping on A.ID also lets the rating
			// subqueries still correlate on each actual. The filter on KH.SdbipId drops actuals
			// whose KPI or header is missing, so that LEFT JOIN acts as an inner join here.
			string baseQuery =
								@"SELECT A.ID AS ActualId
									,P.ID AS PeriodId
									,A.KpiId AS 'Actual_KpiId'
									,A.Target AS 'Actual_Target'
									,A.EstimatedBudget AS 'Actual_EstimatedBudget'
									,A.ActualBudget AS 'Actual_ActualBudget'
									,A.ActualAchieved AS 'Actual_ActualAchieved'
									,A.ActualCost AS 'Actual_ActualCost'
									,A.Achieved AS 'Actual_Achieved'
									,'Actual_Variance' = CASE 
										WHEN KH.ValueType IN (1,2) 
										and A.ActualAchieved != '' 
										THEN CAST(COALESCE(TRY_CAST(a.Target as decimal), 0) - COALESCE(TRY_CAST(a.ActualAchieved as decimal), 0) as varchar)
										WHEN KH.ValueType = 3 AND A.ActualAchieved != '' AND A.ActualAchieved IS NOT NULL
										THEN cast(DATEDIFF(D, CAST(A.Target as date), CAST(A.ActualAchieved as date)) as varchar) 
										ELSE '' END 
									,A.ReasonForVariance AS 'Actual_ReasonForVariance'
									,A.CorrectiveMeasure AS 'Actual_CorrectiveMeasure'
									--,A.Status AS 'Actual_Status'
									,K.PortfolioOfEvidence AS 'Kpi_PortfolioOfEvidence'
									,A.PoeCompleted AS 'Actual_PoeCompleted'
									,P.Name AS 'Period_Name'
									,P.DueDate AS 'Period_DueDate'					
									,P.Blocked AS 'Period_Blocked'					
									,P.YearId AS 'Period_YearId'					
									,P.OwnRatingRequired AS 'Period_OwnRatingRequired'		
									,P.PanelRatingRequired AS 'Period_PanelRatingRequired'		
									,P.PmsPeriodTemplateId AS 'Period_PmsPeriodTemplateId'		
									,P.Sequence AS 'Period_Sequence'					
									,P.PeriodEndDate AS 'Period_PeriodEndDate'
									,'Rating_OwnRating' = ( SELECT AVG(R.Rating) FROM " + new KpiRating().TableName + @" R WHERE R.KpiActualId = A.ID AND R.isOwnRating = 1 )
									,'Rating_PanelRating' = ( SELECT AVG(R.Rating) FROM " + new KpiRating().TableName + @" R WHERE R.KpiActualId = A.ID AND R.isOwnRating = 0 )
									,U.Username AS 'Actual_CreatedUser'
									,A.CreationDate AS 'Actual_CreatedDateTime'
									,EAU.Username AS 'Actual_UserEnteredActual'
									,A.ActualEditedDate AS 'Actual_DateTimeActual'
								FROM " + new KpiActual().TableName + @" A
								LEFT JOIN " + new PmsPeriod().TableName + @" P ON P.ID = A.PmsPeriodId
								LEFT JOIN " + new KpiActual().TableName + @"_Audit  AA ON AA.PmsPeriodId = A.PmsPeriodId AND AA.KpiId = A.KpiId AND AA.AuditActionType = 'insert'
								LEFT JOIN UM_User U ON U.ID = A.CreatedUserId
								LEFT JOIN UM_User EAU ON EAU.ID = A.EnteredActualUserId
								LEFT JOIN " + new Kpi().TableName + @" K ON K.ID = A.KpiId
								LEFT JOIN " + new KpiHeader().TableName + @" KH ON KH.ID = K.KpiHeaderId
								WHERE KH.SdbipId = @sdbipId
								GROUP BY A.ID
										, P.ID
										, A.KpiId 
										, KH.ValueType
										, A.Target 
										, A.EstimatedBudget 
										, A.ActualBudget 
										, A.ActualAchieved 
										, A.ActualCost 
										, A.Achieved 
										, A.ReasonForVariance 
										, A.CorrectiveMeasure 
										--, A.Status 
										, K.PortfolioOfEvidence
										, A.PoeCompleted 
										, P.Name 
										, P.DueDate 
										, P.Blocked 
										, P.YearId 
										, P.OwnRatingRequired 
										, P.PanelRatingRequired 
										, P.PmsPeriodTemplateId 
										, P.Sequence 
										, P.PeriodEndDate
										, U.Username
										, A.CreationDate
										, EAU.Username
										, A.ActualEditedDate";
			// The Sdbip id is bound as the @sdbipId parameter, not formatted into the SQL text.
			return ModelCoreProviderHelper.CoreFetcher().Database.FillTable( baseQuery, new Dictionary<string, object> { { "@sdbipId", id } } );
		}
	}
}
