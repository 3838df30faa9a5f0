/*
 * Reads and writes the ratings given against KPI actuals, either a user's own rating or a panel
 * member's. GetRating finds one user's rating for an actual, and EnterRating uses it to update
 * that row or to create a validated new one. GetOwnRating and GetPanelRating work out the scores
 * for a single actual. ConfirmRatings uses ActualOverviewService to check every actual in a
 * batch's overview. If all have the rating the batch type needs, it finishes the batch and saves a
 * workflow status for it.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Lordenix;
using ElriDex.Enums;
using ElriDex.Models;
using ElriDex.UserModule.Services;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using ElriDex.Helpers;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Structs;
using Evoflow;
using ElriDex.Models.Exceptions;

#endregion

namespace BudgetModule.BLL.Services.PMS
{
	public class KpiRatingService : BaseController<KpiRating>
	{
		/// <summary>
		/// Filled by MEF composition, which ConfirmRatings runs on this instance before it reads
		/// the field.
		/// </summary>
		[ Import( typeof( IUserService ) )]
		IUserService userService;
	

		public KpiRatingService( LordenixCore core ) : base( core )
		{
		}

		/// <summary>
		/// Walks rating, then actual, KPI and header, and keeps the ratings whose header carries
		/// the given Sdbip id. The long id is formatted straight into the SQL.
		/// </summary>
		public ActionResult<IEnumerable<KpiRating>> GetBySdbip( long id )
		{
			DataTable query = this.Core.Database.FillTable( String.Format(@"SELECT Rating.* FROM {0} Rating
				LEFT JOIN {1} Actual ON Actual.ID = Rating.KpiActualId
				LEFT JOIN {2} Kpi ON Actual.KpiId = Kpi.ID
				LEFT JOIN {3} Header ON Header.ID = Kpi.KpiHeaderId
				WHERE Header.SdbipId = {4}", new KpiRating( Core ).TableName, new KpiActual( Core ).TableName, new Kpi( Core ).TableName, new KpiHeader( Core ).TableName, id ) );

			var ratings = new List<KpiRating>();

			foreach( DataRow row in query.Rows )
			{
				// Only these five columns are copied; the row's ID and any other columns are not
				// set on the result.
				var Rating = new KpiRating()
				{
					KpiActualId = row.FieldOrDefault<long>( "KpiActualId" ),
					RatedByUserId = row.FieldOrDefault<long>( "RatedByUserId" ),
					Rating = row.FieldOrDefault<float>( "Rating" ),
					IsOwnRating = row.FieldOrDefault<bool>( "IsOwnRating" ),
					Comment = row.FieldOrDefault<string>( "Comment" ),
				};
				ratings.Add( Rating );
			}

			return ActionResultHelpers.ReturnValid( ratings.AsEnumerable() );
		}

		public override ActionResult<KpiRating> Save( KpiRating data )
		{
			// A null argument and validation errors both return a failed result without saving
			// anything.
			if( data == null )
			{
				return ActionResultHelpers.ReturnFailedException( data, new ArgumentNullException( "data" ) );
			}

			ErrorCollection validationErrors = data.GetValidationErrors();
			if( validationErrors.HasErrors() )
			{
				return ActionResultHelpers.ReturnFailedErrorCollection( data, validationErrors );
			}

			data.Save();
			return ActionResultHelpers.ReturnValid( data );
		}

		public float GetOwnRating( long kpiActualId, out bool isGiven )
		{
			float rating = 0;
			string query = string.Format(
				@"SELECT Rating 
							FROM {0}
							WHERE KpiActualId = {1} AND IsOwnRating = 1", new KpiRating( Core ).TableName, kpiActualId );
			// Any exception from the scalar read means no own rating: isGiven is false and 0 is
			// returned.
			try
			{
				rating = Core.Database.RunScalar<float>( query );
				isGiven = true;
			}
			catch
			{
				isGiven = false;
			}
			return rating;
		}

		public float GetPanelRating( long kpiActualId, out bool isCompleted )
		{
			float rating = 0;
			isCompleted = true;

			IEnumerable<long> panelMemberIds = new KpiPanel( Core ).GetPanelUserIdsByKpiActualId( kpiActualId );
			var ratings = new KpiRating( Core ).GetList<KpiRating>( new Dictionary<string, object> { { "KpiActualId", kpiActualId } } );
			// Deferred query, so each FirstOrDefault below re-filters the loaded
			// ratings.
			var panelRatings = ratings.Where( e => !e.IsOwnRating );
			// Members are checked in order, and the loop stops at the first one with no panel
			// rating. In that case the sum gathered so far is returned without dividing: members
			// rating 4 and then none give 4 with isCompleted false.
			foreach( long panelMemberId in panelMemberIds )
			{
				KpiRating panelRating = panelRatings.FirstOrDefault( e => e.RatedByUserId == panelMemberId );
				if( panelRating == null )
				{
					isCompleted = false;
					break;
				}
				else
				{
					rating += panelRating.Rating;
				}
			}

			// With an empty panel, isCompleted stays true and 0 is returned, so there is no
			// division by zero.
			if( isCompleted && panelMemberIds.Count() != 0 )
			{
				// Divides by panel size, so ratings from users no longer on the panel are
				// ignored. For example, two members rating 4 and 2 plus one former member's
				// rating give 6 / 2 = 3.
				rating /= panelMemberIds.Count();
			}

			return rating;
		}

		public async Task<bool> ConfirmRatings( long batchId )
		{
			CompositionHelper.MefCompose( this );

			var batch = new Batch().LoadById<Batch>( batchId );
			var period = new PmsPeriod().LoadById<PmsPeriod>( batch.PmsPeriodId );
			var requestor = this.userService.GetById( batch.ResponsiblePersonId );
			bool confirmed = true;
			foreach( KpiActualOverview actualOverview in await new ActualOverviewService( this.Core ).GetOverview( batch.ResponsiblePersonId, period.YearId, period.ID, batch.DepartmentId, false ) )
			{
				// Own-rating batches need OwnRatingGiven and every other batch type needs
				// PanelRatingCompleted. One failing overview keeps confirmed false, and an empty
				// overview leaves it true.
				confirmed = confirmed && ( batch.BatchTypeID == Enums.Enums.BatchType.KpiOwnRating ? actualOverview.OwnRatingGiven : actualOverview.PanelRatingCompleted );
			}

			// An unconfirmed batch is left as it is and not pushed into the workflow.
			if( !confirmed )
			{
				return confirmed;
			}

			// Update Process control
			batch.Status = confirmed ? Enums.Enums.BatchStatus.Finished : batch.Status;
			batch.WorkflowStatus = confirmed ? WorkflowStatus.Completed : batch.WorkflowStatus;
			batch.LoadWorkflow();
			var status = new FlowStatus( ( int ) batch.WorkflowId, Core.Database )
			{
				CategoryID = batch.BatchTypeID == Enums.Enums.BatchType.KpiOwnRating ? (int)Enums.Enums.WorkflowCategories.KpiOwnRatings : (int)Enums.Enums.WorkflowCategories.KpiPanelRatings, // Categories for evaluations, 5 is evaluating yourself and 6 is evaluating panel.
				ObjectID = ( int ) batch.ID
			};
			// The requester and the current agent are both the batch's responsible person, taken
			// from their EvolutionUserId.
			status.SaveToDatabase( status.ObjectID, status.CategoryID, requesterId: ( int ) requestor.EvolutionUserId, currentAgent: ( int ) requestor.EvolutionUserId );
			batch.Save();

			return confirmed;
		}

		public KpiRating GetRating( long kpiActualId, long RatedByUserId )
		{
			ConstructedQuery query = this.Core.Database.CreateSelectQuery( new KpiRating( Core ).TableName, new Dictionary<string, object>
			{
				{"KpiActualId", kpiActualId},
				{"RatedByUserId", RatedByUserId}
			} );
			DataTable dt = this.Core.Database.FillTable( query );

			// No match gives null; if several rows match, only the first is loaded.
			if( dt.Rows.Count == 0 )
			{
				return null;
			}
			else
			{
				var rat = new KpiRating( Core );
				rat.LoadFromDataRow( dt.Rows[0] );
				return rat;
			}
		}

		public void EnterRating( long userId, long kpiActualId, float rating, string comment )
		{
			KpiRating original = this.GetRating( kpiActualId, userId );

			// An existing rating is updated without validation, and its IsOwnRating flag is kept
			// as it was.
			if( original != null )
			{
				original.Rating = rating;
				original.Comment = comment;
				original.Save();
			}
			else
			{
				var newRating = new KpiRating()
				{
					RatedByUserId = userId,
					Rating = rating,
					KpiActualId = kpiActualId,
					Comment = comment
				};

				// A new rating is validated first, and failures throw ValidationException instead
				// of returning errors. Only then is the own-rating flag worked out and the row
				// saved.
				ErrorCollection errors = newRating.GetValidationErrors();
				if( errors.HasErrors() )
				{
					throw new ValidationException( errors );
				}

				newRating.IsOwnRating = newRating.CheckIfOwnRating();
				newRating.Save();
			}
		}
	}
}
