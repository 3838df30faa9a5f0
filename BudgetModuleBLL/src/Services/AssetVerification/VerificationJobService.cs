/*
 * Manages verification jobs. Saving a job removes an earlier job for the same run and location,
 * then creates one unscanned asset verification for each fixed asset at that location. The read
 * methods pick the run that is valid now or a given run, load its jobs, and fill in locations,
 * asset verifications and, for a given run, user names. The constructor must call MefCompose,
 * because that is what fills userService for LoadUsernames.
 */
using Lordenix;
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.AssetVerification;
using ElriDex.UserModule.Services;
using EvolutionLibrary.Contracts.Models.FixedAsset;
using EvolutionLibrary.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace BudgetModule.BLL.Services.AssetVerification
{
	/// <summary>
	/// Specialized class for VerificationJob that gives more control over the entity that the standard IGenericBaseService does not have.
	/// </summary>
	public class VerificationJobService : BaseController<VerificationJob>
	{
		/// <summary>
		/// Filled by MEF composition rather than by the constructor body.
		/// </summary>
		[Import(typeof(IUserService))]
		private IUserService userService;

		public VerificationJobService(LordenixCore core) : base(core)
		{
			CompositionHelper.MefCompose(this);
		}

		/// <summary>
		/// The creator's name is always looked up; the other three names only when their id is
		/// above zero. A user the service does not return leaves that name null.
		/// </summary>
		public void LoadUsernames(VerificationJob job)
		{
			job.CreatedByUserName = userService.GetById(job.CreatedByUserId)?.Username;
			if (job.AssignedByUserId > 0)
				job.AssignedByUserName = userService.GetById(job.AssignedByUserId)?.Username;
			if (job.AssignedToUserId > 0)
				job.AssignedToUserName = userService.GetById(job.AssignedToUserId)?.Username;
			if (job.CompletedByUserId > 0)
				job.CompletedByUserName = userService.GetById(job.CompletedByUserId)?.Username;
		}

		public ActionResult<VerificationJob> Save(VerificationJob item, long creatorId)
		{
			// This overload always sets the creator and resets the status to NotStarted, even when
			// the job already exists.
			item.CreatedByUserId = creatorId;
			item.Status = Enums.Enums.VerificationJobStatus.NotStarted;
			// The base save runs first, so item.ID exists for the duplicate query's ID exclusion
			// and for each verification's JobId.
			ActionResult<VerificationJob> jobResult = base.Save(item);
			if (!jobResult.Valid)
				return jobResult;
			//check if there were already one or more jobs with the locationId 
			List<VerificationJob> existingJobs = ModelCoreProviderHelper.CoreFetcher().Database
			   .FillTable($@"SELECT * FROM {item.TableName} WHERE VerificationRunId = @VerificationRunId 
				AND LocationId = @LocationId AND ID <> @Id", new Dictionary<string, object>() {
					   { "@VerificationRunId", item.VerificationRunId},
					   { "@LocationId", item.LocationId },
					   { "@Id", item.ID }
			   }).DataTableToList<VerificationJob>();
			//if there are exising jobs, delete them to prevent double records
			if (existingJobs.Any())
				Delete(existingJobs[0]);
			//Save asset verification records
			item.LoadLocation();
			// The location filter is built as text; for example, location 12 gives
			// ["ILocationNo","=",12].
			foreach (EvolutionFixedAsset asset in EvolutionFactoryHelper.GetFactory().GetFixedAssetService().Get($@"[""ILocationNo"",""=""," + item.LocationId + "]"))
			{
				// Convert.ToInt32 narrows the asset and location numbers to int and throws for
				// values outside int range.
				BLL.Models.AssetVerification.AssetVerification assetVerification = new BLL.Models.AssetVerification.AssetVerification
				{
					AssetId = Convert.ToInt32(asset.IdAssetNo),
					CurrentLocationId = Convert.ToInt32(asset.ILocationNo),
					IsScanned = false,
					JobId = item.ID,
					ScannedBarCode = asset.CBarCode
				};
				// The job result returned below does not reflect these saves.
				assetVerification.Save(false);
			}
			return jobResult;
		}

		public ActionResult<IEnumerable<VerificationJob>> GetAssignedJobs(long authenticatedUserId)
		{
			List<VerificationRun> verificationRuns = ModelCoreProviderHelper
				.CoreFetcher()
				.Database.FillTable($@"SELECT * FROM _as_DORDERA_VerificationRun WHERE GETDATE() > StartDate AND GETDATE() < DueDate")
				.DataTableToList<VerificationRun>();

			if (!verificationRuns.Any())
			{
				return ActionResultHelpers
					.ReturnFailedException<IEnumerable<VerificationJob>>(null, new BudgetModuleException("No verification run found that is valid today"));
			}
			if (verificationRuns.Count > 1)
			{
				return ActionResultHelpers
					.ReturnFailedException<IEnumerable<VerificationJob>>(null, new BudgetModuleException("There are more than one verification runs found. Please contact an administrator"));
			}
			// Only NotStarted, InProgress and Completed jobs are returned, with the enum values
			// written into the SQL as integers.
			List<VerificationJob> jobs = ModelCoreProviderHelper.CoreFetcher().Database
				.FillTable($@"SELECT * FROM {new VerificationJob().TableName} " +
				$@"WHERE {nameof(VerificationJob.Status)} IN({(int)Enums.Enums.VerificationJobStatus.NotStarted},{(int)Enums.Enums.VerificationJobStatus.InProgress},{(int)Enums.Enums.VerificationJobStatus.Completed}) " +
				$@"AND VerificationRunId = @VerificationRunId AND AssignedToUserId = @AssignedToUserId", new Dictionary<string, object>()
				{ {"AssignedToUserId", authenticatedUserId },
					{"VerificationRunId", verificationRuns[0].ID } }).DataTableToList<VerificationJob>();

			// No jobs is reported as a failure that still carries the empty list, together with a
			// not-found exception.
			if (!jobs.Any())
			{
				return ActionResultHelpers.ReturnFailedException<IEnumerable<VerificationJob>>(jobs,
					new BudgetModuleNotFoundException($@"No jobs were found for userId {authenticatedUserId} in this period."));
			}
			// Each job loads its location and verifications separately. User names are not loaded
			// here, unlike in GetByVerificationRun.
			foreach (VerificationJob item in jobs)
			{
				item.LoadLocation();
				item.LoadAssetVerifications();
			}
			return ActionResultHelpers.ReturnValid<IEnumerable<VerificationJob>>(jobs);
		}
		public ActionResult<IEnumerable<VerificationJob>> GetByVerificationRun(long id)
		{
			// The run id is a long and goes straight into the SQL text. The alias VerificationJob
			// names the table in the select.
			List<VerificationJob> jobs = ModelCoreProviderHelper
				.CoreFetcher()
				.Database.FillTable($@"SELECT VerificationJob.* FROM {new VerificationJob().TableName} VerificationJob		
			WHERE VerificationJob.VerificationRunId = {id}").DataTableToList<VerificationJob>();
			foreach (VerificationJob item in jobs)
			{
				LoadUsernames(item);
				item.LoadLocation();
				item.LoadAssetVerifications();
			}
			return ActionResultHelpers.ReturnValid<IEnumerable<VerificationJob>>(jobs);
		}

		/// <summary>
		/// Collects the LocationId of each job in the run in row order, so a location with two jobs
		/// appears twice.
		/// </summary>
		public ActionResult<IEnumerable<long>> GetIdByVerificationRun(long id)
		{
			System.Data.DataTable dataTable = ModelCoreProviderHelper
				.CoreFetcher()
				.Database.FillTable($@"SELECT VerificationJob.{nameof(VerificationJob.LocationId)} FROM {new VerificationJob().TableName} VerificationJob			
			WHERE VerificationJob.VerificationRunId = {id}");
			List<long> assetId = new List<long>();
			foreach (System.Data.DataRow row in dataTable.Rows)
				assetId.Add(Convert.ToInt64(row[nameof(VerificationJob.LocationId)]));

			return ActionResultHelpers.ReturnValid<IEnumerable<long>>(assetId);
		}
	}
}
