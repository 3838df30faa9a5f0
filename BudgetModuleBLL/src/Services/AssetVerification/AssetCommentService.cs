/*
 * Saves user comments on assets after validating them. Also gathers the comments for the assets in
 * the verification jobs assigned to a user within the one verification run that is active now.
 * Retrieval goes from the active run to the user's jobs, then to each job's asset verifications.
 * From there, comments are matched either by asset id or, for verifications with a negative asset
 * id, by verification id.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.AssetVerification;
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule.BLL.Services.AssetVerification
{
	/// <summary>
	/// A service that is concerned with the comments that users leave on an asset during asset verification
	/// </summary>
	public class AssetCommentService : BaseService<AssetComment>
	{
		public ActionResult<AssetComment> SaveComment(AssetComment comment)
		{

			// validation checks
			if (comment == null)
			{
				// A null comment is reported as not found rather than thrown. Validation errors
				// return the comment with its error collection, and nothing is saved.
				return ActionResultHelpers.ReturnFailedException<AssetComment>(null, new BudgetModuleNotFoundException(nameof(comment)));
			}
	
			var valErrors = comment.GetValidationErrors();
			if (valErrors.HasErrors())
			{
				return ActionResultHelpers.ReturnFailedErrorCollection<AssetComment>(comment, valErrors);
			}

			// all checks were succesfull, let's save it			
			comment.Save(false);

			return ActionResultHelpers.ReturnValid(comment);
		}

		public ActionResult<IEnumerable<AssetComment>> GetAssignedAssetComments(long authenticatedUserId)
		{
			// GETDATE() must lie strictly between StartDate and DueDate, so a run is not active at
			// the exact instant of either bound.
			var runs = ModelCoreProviderHelper.CoreFetcher.Invoke().Database
				.FillTable("SELECT * FROM _as_DORDERA_VerificationRun WHERE GETDATE() > StartDate AND GETDATE() < DueDate")
				.DataTableToList<VerificationRun>();

			if (!runs.Any())
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<AssetComment>>(null, new BudgetModuleException("No verification run found that is valid today"));
			}

			if (runs.Count > 1)
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<AssetComment>>(null, new BudgetModuleException("There are more than one verification runs found. Please contact an administrator"));
			}

			var jobs = new VerificationJob().GetList<VerificationJob>(new Dictionary<string, object>
			{
				{ "AssignedToUserId", authenticatedUserId},
				{ "VerificationRunId", runs[0].ID }
			});

			if (!jobs.Any())
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<AssetComment>>(null, new BudgetModuleNotFoundException($"No jobs were found for userId {authenticatedUserId} in this period."));
			}

			// Each GetList query runs inside the loop; Concat only chains the fetched lists into
			// the returned sequence.
			IEnumerable<AssetComment> comments = Enumerable.Empty<AssetComment>();
			foreach (var verificationJob in jobs)
			{
				verificationJob.LoadAssetVerifications();
				foreach (var verif in verificationJob.AssetVerifications)
				{
					// An AssetId of 0 or more collects every comment on that asset, whichever
					// verification it came from. A negative AssetId collects only comments stored
					// with AssetId -1 and this verification's id.
					if (verif.AssetId >= 0)
					{
						comments = comments.Concat(new AssetComment().GetList<AssetComment>(new Dictionary<string, object>
						{
							{ "AssetId", verif.AssetId }
						}));
					}
					else
					{
						comments = comments.Concat(new AssetComment().GetList<AssetComment>(new Dictionary<string, object>
						{
							{ "AssetId", -1},
							{ "AssetVerificationId", verif.ID}
						}));
					}
				}
			}

			return ActionResultHelpers.ReturnValid<IEnumerable<AssetComment>>(comments);
		}
	}
}
