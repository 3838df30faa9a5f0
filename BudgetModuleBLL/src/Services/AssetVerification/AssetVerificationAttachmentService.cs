/*
 * Reads asset verification attachments from the database and streams attachment files from the
 * upload folder. GetAssignedAttachments first finds the single verification run whose start and
 * due dates enclose the database's current time, then returns attachments for the assets in that
 * user's jobs for the run. GetAssetAttachments does the same for one asset.
 * GetAssetAttachmentStream turns a file name into an HTTP response and reports every error as a
 * status code instead of throwing.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.AssetVerification;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace BudgetModule.BLL.Services.AssetVerification
{
	public class AssetVerificationAttachmentService : BaseService<AssetVerificationAttachment>
	{
		public ActionResult<IEnumerable<AssetVerificationAttachment>> GetAssignedAttachments(long authenticatedUserId)
		{
			List<VerificationRun> verificationRuns = ModelCoreProviderHelper
				.CoreFetcher()
				.Database.FillTable($@"SELECT * FROM _as_DORDERA_VerificationRun WHERE GETDATE() > StartDate AND GETDATE() < DueDate")
				.DataTableToList<VerificationRun>();

			// Both zero matching runs and more than one fail with a null value, so the caller
			// never gets a list built from an ambiguous run.
			if (!verificationRuns.Any())
			{
				return ActionResultHelpers
					.ReturnFailedException<IEnumerable<AssetVerificationAttachment>>(null, new BudgetModuleException("No verification run found that is valid today"));
			}
			if (verificationRuns.Count > 1)
			{
				return ActionResultHelpers
					.ReturnFailedException<IEnumerable<AssetVerificationAttachment>>(null, new BudgetModuleException("There are more than one verification runs found. Please contact an administrator"));
			}

			// The subqueries work from the inside out. They find the user's jobs in the run, then
			// the verifications in those jobs, then every verification of the same assets,
			// including ones from other jobs or runs, and finally their attachments.
			return ActionResultHelpers.ReturnValid<IEnumerable<AssetVerificationAttachment>>(ModelCoreProviderHelper.CoreFetcher().Database.FillTable($@"SELECT * FROM {new AssetVerificationAttachment().TableName} 
				WHERE AssetVerificationId IN 
					(SELECT ID FROM {new BLL.Models.AssetVerification.AssetVerification().TableName} 
				WHERE AssetId IN 
					(SELECT AssetId FROM {new BLL.Models.AssetVerification.AssetVerification().TableName} 
				WHERE JobId IN 
					(SELECT ID FROM {new VerificationJob().TableName} 
				WHERE AssignedToUserId = @UserId AND VerificationRunId = @VerificationRunId)))",
				new Dictionary<string, object> { { "@UserId", authenticatedUserId }, { "@VerificationRunId", verificationRuns[0].ID } })
				.DataTableToList<AssetVerificationAttachment>());
		}

		public ActionResult<IEnumerable<AssetVerificationAttachment>> GetAssetAttachments(long assetId)
		{
			return ActionResultHelpers.ReturnValid<IEnumerable<AssetVerificationAttachment>>(ModelCoreProviderHelper.CoreFetcher().Database.FillTable($@"SELECT * FROM {new AssetVerificationAttachment().TableName} 
				WHERE AssetVerificationId IN 
					(SELECT ID FROM {new BLL.Models.AssetVerification.AssetVerification().TableName} 
				WHERE AssetId = @AssetId)",
				new Dictionary<string, object> { { "@AssetId", assetId } })
				.DataTableToList<AssetVerificationAttachment>());
		}

		public HttpResponseMessage GetAssetAttachmentStream(string fileName)
		{
			try
			{
				string attachmentFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Upload\AssetVerification"));
				// The trailing separator stops a sibling folder whose name only begins the same
				// way, such as one ending in AssetVerificationOld, from passing the StartsWith
				// test.
				string attachmentFolderPrefix = attachmentFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				// GetFullPath resolves any .. segments, and Combine returns a rooted fileName
				// unchanged, so a name like ..\x.png ends up outside the folder and gets a 404.
				string filePath = Path.GetFullPath(Path.Combine(attachmentFolder, fileName));
				if (!filePath.StartsWith(attachmentFolderPrefix, StringComparison.OrdinalIgnoreCase))
				{
					return new HttpResponseMessage(HttpStatusCode.NotFound);
				}

				// The whole file is copied into a byte array, so the stream can close before the
				// response is sent.
				using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read))
				{
					HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.OK)
					{
						Content = new ByteArrayContent(fileStream.ToByteArray())
					};
					response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
					{
						FileName = fileName
					};
					// Every file is labelled image/png, whatever its extension.
					response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/png");
					return response;
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a missing file that makes File.Open throw, becomes a 500
				// with the exception message as the reason phrase.
				HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.InternalServerError) { ReasonPhrase = ex.Message };
				return response;
			}

		}
	}
}
