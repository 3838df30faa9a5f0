/*
 * Defines the SQL for three reporting views over the asset-verification tables and passes them,
 * keyed by view name, to the database layer in one call. Each CREATE VIEW statement comes from a
 * private read-only property, so CreateAssetVerificationViews is the only public entry point. The
 * views summarise at three levels: one row per verification run, one per verification job, and one
 * per asset verification row joined to asset, location, type, user and action-link data. The only
 * state is the LordenixCore whose Database object receives the map.
 */
namespace BudgetModule.BLL.Helpers
{
	using System.Collections.Generic;

	using Lordenix;

	public class CreateViewsHelper
	{
		private readonly LordenixCore Core;

		public CreateViewsHelper(LordenixCore core)
		{
			Core = core;
		}

		/// <summary>
		/// Builds a map from view name to full CREATE VIEW text and hands the whole map to
		/// CheckandCreateDatabaseViews. Each key repeats the name used inside its own statement, so
		/// renaming a view means changing both.
		/// </summary>
		public void CreateAssetVerificationViews()
		{
			var viewQueries = new Dictionary<string, string>()
							  {
								  {"_as_av_assetsOverview", CreateAssetsOverview},
								  {"_as_av_ValidationRunsOverview", CreateValidationRunsOverview},
								  {"_as_av_job_overview", CreateValidationJobOverview}
							  };
			Core.Database.CheckandCreateDatabaseViews(viewQueries);
		}

		/// <summary>
		/// Every output column depends only on the run row AMVR or on subqueries correlated to
		/// AMVR.id. SELECT DISTINCT therefore collapses the duplicate rows produced by the outer
		/// joins back to one row per run.
		/// </summary>
		private string CreateValidationRunsOverview
		{
			get
			{
				// CompletedJobs counts the run's jobs with Status 3, and TotalJobs counts all of
				// them. ScannedAssets counts verification rows with IsScanned = 1 whose job is in
				// the run. TotalAssets instead counts _btblFAAsset rows whose current iLocationNo
				// is among the run's job locations, so each asset counts once: two jobs both at
				// location 5, which holds 12 assets, give 12, not 24.
				return @"CREATE VIEW [dbo].[_as_av_ValidationRunsOverview]
AS
	 SELECT DISTINCT
			AMVR.ID

		  , AMVR.Code

		  , AMVR.Name

		  , AMVR.DueDate

		  ,
			(
				SELECT
					   COUNT(*)
					FROM   _as_DORDERA_VerificationJob
					WHERE dbo._as_DORDERA_VerificationJob.VerificationRunId = AMVR.id

						  AND Status = 3
			) CompletedJobs
		  ,
			(
				SELECT
					   COUNT(*)
					FROM  _as_DORDERA_VerificationJob
					WHERE dbo._as_DORDERA_VerificationJob.VerificationRunId = AMVR.id
			) TotalJobs
		  ,
			(
				SELECT
					   COUNT(*)
					FROM  _as_DORDERA_AssetVerification AMAV2
						  LEFT JOIN dbo._as_DORDERA_VerificationJob AMVJ ON AMAV2.JobId = AMVJ.ID

					WHERE AMVJ.VerificationRunId = AMVR.id AND AMAV2.IsScanned = 1
			) ScannedAssets
		  ,
			(
				SELECT
					   COUNT(*)
					FROM  dbo._btblFAAsset FA

					WHERE FA.iLocationNo IN

											(
												SELECT
													   AMVJ.LocationId
													FROM  _as_DORDERA_VerificationJob AMVJ

													WHERE AMVJ.VerificationRunId = AMVR.ID
											)
			) TotalAssets
		  , AMVR.Status VerificationRunStatus

		 FROM _as_DORDERA_VerificationRun AMVR
			  LEFT JOIN dbo._as_DORDERA_VerificationJob AMVJ ON AMVR.ID = AMVJ.VerificationRunId

			  LEFT JOIN dbo._as_DORDERA_AssetVerification AMAV ON AMVJ.ID = AMAV.JobId

			  LEFT JOIN dbo._btblFALocation BF ON AMVJ.LocationId = BF.idLocationNo

			  LEFT JOIN dbo.UM_User UU ON AMVJ.AssignedToUserId = UU.ID

			  LEFT JOIN dbo.UM_User UU2 ON AMVJ.CompletedByUserId = uu2.ID;";
			}
		}

		/// <summary>
		/// Per-job view giving location code, assigned and completing user names, and scanned
		/// versus total verification-row counts for the job.
		/// </summary>
		private string CreateValidationJobOverview
		{
			get
			{
				// The count subqueries compare JobId with the job ID from the outer select, so
				// they count by job rather than by location.
				return @"CREATE VIEW [dbo].[_as_av_job_overview] AS 
SELECT DISTINCT
	AMVJ.ID JobId
	 , AMVJ.Code
	 , BF.idLocationNo LocationId
	 , BF.cLocationCode LocationCode
	 , UU.ID AssignedToUserId
	 , UU.Username AssignedToUserName
	 , AMVJ.ShowAssetList
	 , AMVJ.PlannedDate
	 , AMVJ.DueDate
	 , UU2.ID CompletedByUserId
	 , UU2.Username CompletedByUserName
	 , AMVJ.CompletedDate
	 , AMVJ.Status
	 , AMVJ.VerificationRunId
	 ,
	   (
		   SELECT
				  COUNT(*)
			   FROM   dbo._as_DORDERA_AssetVerification AMAV2
			   WHERE AMAV2.JobId = AMVJ.ID AND IsScanned = 1
	   ) ScannedAssets
	 ,
	   (
		   SELECT
				  COUNT(*)
			   FROM   dbo._as_DORDERA_AssetVerification AMAV2
			   WHERE AMAV2.JobId = AMVJ.ID
	   ) TotalAssets
	   From dbo._as_DORDERA_VerificationJob AMVJ 
		 LEFT JOIN dbo._as_DORDERA_AssetVerification AMAV on AMVJ.ID = AMAV.JobId
		 LEFT JOIN dbo._btblFALocation BF ON AMVJ.LocationId = BF.idLocationNo
		 LEFT JOIN dbo.UM_User UU ON AMVJ.AssignedToUserId = UU.ID
		 LEFT JOIN dbo.UM_User UU2 ON AMVJ.CompletedByUserId = uu2.ID;";

			}
		}

		/// <summary>
		/// Per-verification-row view that puts each asset's current type, location and barcode from
		/// the fixed-asset tables beside the new location, barcode and state recorded during
		/// verification.
		/// </summary>
		private string CreateAssetsOverview
		{
			get
			{
				// Action links are joined once per AssetActionType as AL1 to AL6. Each CASE gives
				// 0 when no link exists, 2 when Cancelled = 1, 3 when Completed = 1 and otherwise
				// 1. The WHEN order decides ties, so a link that is both cancelled and completed
				// reads 2. CurrentAssetStateId is the constant 1.
				return @"CREATE VIEW [dbo].[_as_av_assetsOverview]
AS
SELECT DISTINCT 
						 AV.ID, FA.cAssetDesc AS AssetName, AV.AssetStateId AS NewAssetStateId, 1 AS CurrentAssetStateId, FAT.cAssetTypeCode AS AssetTypeCode, FAT.cAssetTypeDesc AS AssetTypeDescription, 
						 FA.iLocationNo AS CurrentLocationId, FAL.cLocationDesc AS CurrentLocationDescription, AV.CurrentLocationId AS NewLocationId, FAL2.cLocationDesc AS NewLocationDescription, FA.cBarCode AS CurrentBarCode, 
						 AV.ScannedBarCode AS NewBarCode, VJ.VerificationRunId, AV.AssetId, CASE WHEN AL1.AssetVerificationId IS NULL 
						 THEN 0 WHEN AL1.Cancelled = 1 THEN 2 WHEN AL1.Completed = 1 THEN 3 WHEN AL1.AssetVerificationId IS NOT NULL THEN 1 END AS LocationChanged, CASE WHEN AL2.AssetVerificationId IS NULL 
						 THEN 0 WHEN AL2.Cancelled = 1 THEN 2 WHEN AL2.Completed = 1 THEN 3 WHEN AL2.AssetVerificationId IS NOT NULL THEN 1 END AS StateChanged, CASE WHEN AL3.AssetVerificationId IS NULL 
						 THEN 0 WHEN AL3.Cancelled = 1 THEN 2 WHEN AL3.Completed = 1 THEN 3 WHEN AL3.AssetVerificationId IS NOT NULL THEN 1 END AS Match, CASE WHEN AL4.AssetVerificationId IS NULL 
						 THEN 0 WHEN AL4.Cancelled = 1 THEN 2 WHEN AL4.Completed = 1 THEN 3 WHEN AL4.AssetVerificationId IS NOT NULL THEN 1 END AS WriteOff, CASE WHEN AL5.AssetVerificationId IS NULL 
						 THEN 0 WHEN AL5.Cancelled = 1 THEN 2 WHEN AL5.Completed = 1 THEN 3 WHEN AL5.AssetVerificationId IS NOT NULL THEN 1 END AS NewAsset, CASE WHEN AL6.AssetVerificationId IS NULL 
						 THEN 0 WHEN AL6.Cancelled = 1 THEN 2 WHEN AL6.Completed = 1 THEN 3 WHEN AL6.AssetVerificationId IS NOT NULL THEN 1 END AS BarcodeChanged, AV.IsScanned, AV.JobId, VJ.Code AS JobCode, AV.ScannedByUserId, 
						 UU.Username AS ScannedByUserName, AV.ScannedDate, VJ.Code AS Expr1
FROM			dbo._as_DORDERA_AssetVerification AS AV LEFT OUTER JOIN
						 dbo.UM_User AS UU ON AV.ScannedByUserId = UU.ID LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetComment AS AVC ON AV.ID = AVC.AssetVerificationId LEFT OUTER JOIN
						 dbo._btblFAAsset AS FA ON AV.AssetId = FA.idAssetNo LEFT OUTER JOIN
						 dbo._btblFALocation AS FAL ON FA.iLocationNo = FAL.idLocationNo LEFT OUTER JOIN
						 dbo._btblFALocation AS FAL2 ON AV.CurrentLocationId = FAL2.idLocationNo LEFT OUTER JOIN
						 dbo._btblFAAssetType AS FAT ON FA.iAssetTypeNo = FAT.idAssetTypeNo LEFT OUTER JOIN
						 dbo._as_DORDERA_VerificationJob AS VJ ON AV.JobId = VJ.ID LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetActionLink AS AL1 ON AV.ID = AL1.AssetVerificationId AND AL1.AssetActionType = 1 LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetActionLink AS AL2 ON AV.ID = AL2.AssetVerificationId AND AL2.AssetActionType = 2 LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetActionLink AS AL3 ON AV.ID = AL3.AssetVerificationId AND AL3.AssetActionType = 3 LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetActionLink AS AL4 ON AV.ID = AL4.AssetVerificationId AND AL4.AssetActionType = 4 LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetActionLink AS AL5 ON AV.ID = AL5.AssetVerificationId AND AL5.AssetActionType = 5 LEFT OUTER JOIN
						 dbo._as_DORDERA_AssetActionLink AS AL6 ON AV.ID = AL6.AssetVerificationId AND AL6.AssetActionType = 6";
			}
		}
	}
}
