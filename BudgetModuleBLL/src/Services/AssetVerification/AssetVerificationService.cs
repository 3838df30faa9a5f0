/*
 * Adds queries and checks for asset verification records on top of the generic base service.
 * GetByActionType joins verifications to their action links to list those flagged with one action
 * type. CheckStateAndLocation compares a verification with the asset's current fixed-asset record
 * and saves a link for each difference. SaveAllComments attaches a verification's comments to it
 * and saves them. The constructor runs MEF composition and then creates the two helper services.
 */
using ElriDex.Helpers;
using ElriDex.Models;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.AssetVerification;
using BudgetModule.BLL.Services.AssetVerification;
using EvolutionLibrary.Contracts.Models.FixedAsset;
using EvolutionLibrary.Helpers;
using System;
using System.Collections.Generic;

namespace BudgetModule.BLL.Services.AssetVerification
{
	/// <summary>
	/// Specialized class for AssetVerification that gives more control over the entity that the standard IGenericBaseService does not have.
	/// </summary>
	public class AssetVerificationService : BaseService<BLL.Models.AssetVerification.AssetVerification>
	{
		private readonly AssetActionLinkService actionLinkService;
		private readonly AssetCommentService assetCommentService;
		public AssetVerificationService()
		{
			CompositionHelper.MefCompose(this);
			actionLinkService = new AssetActionLinkService();
			assetCommentService = new AssetCommentService();
		}
		/// <summary>
		/// The join filtered on the link's type keeps only verifications that have a matching link,
		/// and a verification with two links of that type appears twice.
		/// </summary>
		public ActionResult<IEnumerable<BLL.Models.AssetVerification.AssetVerification>> GetByActionType(Enums.Enums.AssetVerificationActionType type)
		{
			return ActionResultHelpers.ReturnValid<IEnumerable<BLL.Models.AssetVerification.AssetVerification>>(ModelCoreProviderHelper
				.CoreFetcher().Database.FillTable($@"SELECT {new BLL.Models.AssetVerification.AssetVerification().TableName}.*  FROM {new BLL.Models.AssetVerification.AssetVerification().TableName} 
				LEFT JOIN {new AssetActionLink().TableName} ON {new AssetActionLink().TableName}.AssetVerificationId = {new BLL.Models.AssetVerification.AssetVerification().TableName}.ID 
				WHERE {new AssetActionLink().TableName}.AssetActionType = @TYPE", new Dictionary<string, object>() { { "@TYPE", type } })
				.DataTableToList<BLL.Models.AssetVerification.AssetVerification>());
		}

		/// <summary>
		/// Compares states and locations only
		/// </summary>
		public void CheckStateAndLocation(BLL.Models.AssetVerification.AssetVerification assetVerification)
		{
			// The asset comes from the fixed-asset service and the recorded state is loaded by id.
			// The state's Name is what gets compared with the asset's condition text.
			EvolutionFixedAsset evoAsset = EvolutionFactoryHelper.GetFactory().GetFixedAssetService().Get(assetVerification.AssetId);
			AssetState foundState = new AssetState().LoadById(assetVerification.AssetStateId);

			//Check state
			if (evoAsset.UcFACondition == null || !evoAsset.UcFACondition.Equals(foundState.Name))
			{
				// A null condition on the asset always counts as a change. Otherwise string Equals
				// compares ordinally, so a difference only in letter case also counts as a change.
				AssetActionLink link = new AssetActionLink
				{
					AssetVerificationId = assetVerification.ID,
					AssetActionType = Enums.Enums.AssetVerificationActionType.StateChanged
				};
				ActionResult<AssetActionLink> linkResult = actionLinkService.Save(link);
				// A failed save is only logged, and the message assumes the link already exists.
				// The location check still runs afterwards.
				if (!linkResult.Valid)
				{
					ModelCoreProviderHelper.CoreFetcher().LogManager.Write($@"Tried saving a AssetActionLink for AssetVerification with id {assetVerification.ID} that already exists", "AssetVerification AssetActionLink Error");
				}
			}
			//Check location
			if (!evoAsset.ILocationNo.Equals(assetVerification.CurrentLocationId))
			{
				// This check runs independently of the state check, so one call can save up to two
				// links.
				AssetActionLink link = new AssetActionLink
				{
					AssetVerificationId = assetVerification.ID,
					AssetActionType = Enums.Enums.AssetVerificationActionType.LocationChanged
				};
				ActionResult<AssetActionLink> linkResult = actionLinkService.Save(link);
				if (!linkResult.Valid)
				{
					ModelCoreProviderHelper.CoreFetcher().LogManager.Write($@"Tried saving a AssetActionLink for AssetVerification with id {assetVerification.ID} that already exists", "AssetVerification AssetActionLink Error");
				}
			}

		}

		public void SaveAllComments(BLL.Models.AssetVerification.AssetVerification asset)
		{
			if(asset.Comments != null)
			{
				foreach (AssetComment comment in asset.Comments)
				{
					// Each comment is stamped with the verification's ID before saving, so the
					// verification needs its ID first. A null Comments list is skipped.
					comment.AssetVerificationId = asset.ID;
					assetCommentService.Save(comment);
				}
			}
		}

	}
}
