/*
 * Checks whether a user can be removed from a KPI panel. CanDelete looks for KPI actuals of the
 * panel's department that fall in periods with status 2 or 3 and a panel rating requirement, and
 * that the panel user has not yet rated. It reports an error if any are found.
 */
#region

using System.Collections.Generic;
using Lordenix;
using ElriDex.Models;
using TorviVan.Controllers;
using ElriDex.Enums;
using Severity = ElriDex.Enums.Severity;
using BudgetModule.BLL.Models.PMS;

#endregion

namespace BudgetModule.BLL.Services.PMS
{
	public class KpiPanelService : BaseController<KpiPanel>
	{
		public KpiPanelService( LordenixCore core ) : base( core )
		{
		}


		public override ErrorCollection CanDelete( KpiPanel data )
		{
			var errors = new ErrorCollection();

			// Table names are read from model instances, so the SQL follows each model's table.
			// The department and user values go in as parameters, not into the text.
			var query = 
				@"-- Count the amount of actuals id's that are (over)due but have not been rated by user in panel
				SELECT Due.ID
				FROM (
					-- Select those kpi actuals that belong to the department
					-- and fall in a period that is due or overdue and where panel rating is required
					SELECT KpiActual.ID FROM " + new KpiActual( Core ).TableName + @"
					WHERE KpiActual.KpiId IN (
						-- select kpi id's belonging to the specified department
						SELECT Kpi.ID FROM " + new Kpi( Core ).TableName + @" Kpi
						LEFT JOIN " + new KpiHeader( Core ).TableName + @" KpiHeader ON Kpi.KpiHeaderId = KpiHeader.ID
						WHERE KpiHeader.DepartmentId = @DepartmentId
					) AND KpiActual.PmsPeriodId IN (
						-- The PMS periods that are due or overdue where panel rating is required
						SELECT PmsPeriod.ID FROM " + new PmsPeriod( Core ).TableName + @" PmsPeriod
						WHERE PmsPeriod.Status IN (2,3) AND PmsPeriod.PanelRatingRequired = 1
					) 
				) Due
				WHERE Due.ID NOT IN (
					-- Select those kpi actual id's that have already been rated by the user
					SELECT KpiRating.KpiActualId FROM " + new KpiRating( Core ).TableName + @" KpiRating
					WHERE KpiRating.RatedByUserId = @UserId
				)";

			// Any positive scalar result blocks the delete. Any other value leaves the collection
			// empty, which allows it.
			int amount = Core.Database.RunScalar<int>( query, new Dictionary<string, object> { { "@DepartmentId", data.DepartmentId }, { "@UserId", data.PanelUserId } } );

			if ( amount > 0 )
			{
				errors.Add( Severity.Error, "User still has due panel ratings to fulfill. Cannot delete the user from panel." );
			}

			return errors;
		}
	}
}
