/*
 * Tracks the follow-up actions recorded during asset verification and cancels or completes them in
 * groups. Incoming links act only as keys: each is matched to its stored link by action type and
 * verification id. Completing a link first applies any location, state or barcode change to the
 * ERP fixed asset through the fixed-asset service. It then posts an ERP incident for the action
 * and finally saves the link as completed. Cancelling only changes the stored flags.
 */
using ElriDex.Models;
using Lordenix.Helpers.Extentions;
using Lordenix.Security.UserManagement;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Helpers;
using BudgetModule.BLL.Models.AssetVerification;
using EvolutionLibrary.Contracts.Models.FixedAsset;
using EvolutionLibrary.Contracts.Services.FixedAsset;
using EvolutionLibrary.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BudgetModule.BLL.Services.AssetVerification
{
	/// <summary>
	/// A service that is concerned with the actions that can be carried out on an asset during verification.
	/// </summary>
	public class AssetActionLinkService : BaseService<AssetActionLink>
	{
		/// <summary>
		/// Fetched once from the ERP factory in the constructor; UpdateAsset uses it to read the
		/// asset record and write it back.
		/// </summary>
		private readonly IEvolutionFixedAssetService fixedAssetService;
		public AssetActionLinkService()
		{
			fixedAssetService = EvolutionFactoryHelper.GetFactory().GetFixedAssetService();
		}

		/// <summary>
		/// Cancels a group of links
		/// </summary>
		/// <param name="links">The links that are to be canceled. The matching into the database is happening on a comparison of the ActionType and AssetVerificationId</param>
		/// <returns>Either the valid links or a failed action result</returns>
		public ActionResult<IEnumerable<AssetActionLink>> CancelAssetactionLinkGroup(IEnumerable<AssetActionLink> links)
		{
			// For each incoming link, only the first stored link with the same action type and
			// verification id is taken. A link with no stored match is skipped without error.
			foreach (var link in links)
			{
				var finalLink = new AssetActionLink().GetList<AssetActionLink>(new Dictionary<string, object>
				{
					{ "AssetActionType", link.AssetActionType },
					{ "AssetVerificationId", link.AssetVerificationId }
				}).FirstOrDefault();

				if(finalLink != null)
				{
					// Cancelling also clears Completed, so the two flags are not both left set.
					// The result holds the incoming links, not the updated stored ones.
					finalLink.Cancelled = true;
					finalLink.Completed = false;
					finalLink.Save(false);
				}
			}

			return ElriDex.Helpers.ActionResultHelpers.ReturnValid<IEnumerable<AssetActionLink>>(links);			
		}

		public ActionResult<IEnumerable<AssetActionLink>> CompleteAssetActionLinkGroup(IEnumerable<AssetActionLink> links, IUser user)
		{
			foreach (var link in links)
			{
				var finalLink = new AssetActionLink().GetList<AssetActionLink>(new Dictionary<string, object>
				{
					{ "AssetActionType", link.AssetActionType },
					{ "AssetVerificationId", link.AssetVerificationId }
				}).FirstOrDefault();

				if (finalLink != null)
				{
					// The ERP change and the incident come before the flags are saved. If either
					// throws, this link stays unsaved and the exception leaves the loop, while
					// links handled earlier in the loop are already saved.
					ExecuteAssetAction(finalLink);
					SendIncident(finalLink, user);
					finalLink.Completed = true;
					finalLink.Cancelled = false;
					finalLink.Save(false);
				}
			}

			return ElriDex.Helpers.ActionResultHelpers.ReturnValid<IEnumerable<AssetActionLink>>(links);
		}

		public void ExecuteAssetAction(AssetActionLink action)
		{
			// Only location, state and barcode changes alter the ERP asset record. New asset,
			// write-off and match need nothing here, and any other value throws.
			switch (action.AssetActionType)
			{
				case Enums.Enums.AssetVerificationActionType.LocationChanged:
				case Enums.Enums.AssetVerificationActionType.StateChanged:
				case Enums.Enums.AssetVerificationActionType.BarcodeChanged:
					UpdateAsset(action.AssetActionType, action.AssetVerificationId);
					break;
				case Enums.Enums.AssetVerificationActionType.NewAsset:
				case Enums.Enums.AssetVerificationActionType.WriteOff:
				case Enums.Enums.AssetVerificationActionType.Match:
					break;
				default:
					throw new BudgetModuleException($"Asset Verification Action Type of id {((int)action.AssetActionType)} was not recognized");
			}
		}

		public void SendIncident(AssetActionLink action, IUser user)
		{
			// Both checks run before anything is loaded, because the incident needs a linked ERP
			// user id. An id below 1, such as 0, counts as not linked.
			if(user == null)
			{
				throw new ElriDex.Models.Exceptions.ValidationException("No user responsible for the incident was specified.");
			}

			if(user.EvolutionUserId < 1)
			{
				throw new ElriDex.Models.Exceptions.ValidationException("No Evolution user has been linked to the DORDERA user " + user.DisplayName);
			}

			// Settings are reloaded on every call and supply the incident type id for each kind of
			// action.
			var settings = new AssetVerificationSettings();
			settings.Load();
			var assetVerification = new Models.AssetVerification.AssetVerification().LoadById(action.AssetVerificationId);
			// Location, state and barcode changes share the asset-updates incident type and post
			// with the default Close action. New asset and write-off use their own types with
			// EAction.Action, and match posts nothing.
			switch (action.AssetActionType)
			{
				case Enums.Enums.AssetVerificationActionType.LocationChanged:
					var descLocationChanged = $"Location of asset {assetVerification.AssetId} changed by {user.DisplayName}";
					PostIncident(user, settings.ErpIncidentTypeAssetUpdatesId, assetVerification.AssetId, descLocationChanged);
					break;
				case Enums.Enums.AssetVerificationActionType.StateChanged:
					var descStateChanged = $"State of asset {assetVerification.AssetId} changed by {user.DisplayName}";
					PostIncident(user, settings.ErpIncidentTypeAssetUpdatesId, assetVerification.AssetId, descStateChanged);
					break;
				case Enums.Enums.AssetVerificationActionType.BarcodeChanged:
					var descBarcodeChanged = $"Barcode of asset {assetVerification.AssetId} changed by {user.DisplayName}";
					PostIncident(user, settings.ErpIncidentTypeAssetUpdatesId, assetVerification.AssetId, descBarcodeChanged);
					break;
				case Enums.Enums.AssetVerificationActionType.NewAsset:
					var descNewAsset = $"New asset was requested by {user.DisplayName} for asset {assetVerification.AssetId}";
					PostIncident(user, settings.ErpIncidentTypeNewAssetId, assetVerification.AssetId, descNewAsset, EAction.Action);
					break;
				case Enums.Enums.AssetVerificationActionType.WriteOff:
					var descWriteOff = $"Writeoff asset request by {user.DisplayName} for asset {assetVerification.AssetId}";
					PostIncident(user, settings.ErpIncidentTypeWriteOffAssetId, assetVerification.AssetId, descWriteOff, EAction.Action);
					break;
				case Enums.Enums.AssetVerificationActionType.Match:
					break;
				default:
					throw new BudgetModuleException($"Asset Verification Action Type of id {((int)action.AssetActionType)} was not recognized");
			}
		}

		public void UpdateAsset(Enums.Enums.AssetVerificationActionType type, long assetId)
		{
			// The id passed in loads a verification, and that verification's AssetId selects the
			// ERP asset. The verification also holds the new location, state id or scanned
			// barcode.
			var assetVerification = new Models.AssetVerification.AssetVerification().LoadById(assetId);
			var asset = fixedAssetService.Get(assetVerification.AssetId);
			
			switch (type)
			{
				case Enums.Enums.AssetVerificationActionType.LocationChanged:
					asset.ILocationNo = assetVerification.CurrentLocationId;
					break;
				case Enums.Enums.AssetVerificationActionType.StateChanged:
					// The ERP stores the condition by its name, not by the DORDERA state id.
					asset.UcFACondition = new AssetState().LoadById(assetVerification.AssetStateId).Name;
					break;
				case Enums.Enums.AssetVerificationActionType.BarcodeChanged:
					asset.CBarCode = assetVerification.ScannedBarCode;
					break;
				case Enums.Enums.AssetVerificationActionType.Match:
				case Enums.Enums.AssetVerificationActionType.NewAsset:
				case Enums.Enums.AssetVerificationActionType.WriteOff:
				// These types throw before Update runs, so nothing is written to the ERP for them.
				default:
					throw new BudgetModuleException($"It is currently not possibile to perform the action of type {type.ToString()}");
			}

			// The whole asset object is written back, keyed by its own asset number.
			fixedAssetService.Update(asset.IdAssetNo, asset);
		}

		private void PostIncident(Lordenix.Security.UserManagement.IUser user, long incidentType, int fixedAssetId, string description, EAction action = EAction.Close)
		{
			// The id returned for the user serves as both the logging agent and the assigned
			// agent, so the incident is assigned to the user who completed the action.
			int agent = (int)Evoflow.FlowManagement.GetUserID(user);
			// Group 0, an empty reference and an empty resolution are sent. The action is Close
			// unless the caller passes another.
			var options = new IncidentOptions
			{
				AgentID = agent,
				IncidentTypeGroup = 0,
				IncidentType = (int)incidentType,
				AssignedAgent = agent,
				Reference = "",
				Outline = description,
				Resolution = "",
				FixedAsset = fixedAssetId,
				Action = action
			};

			IncidentHelper.PostQuickNewIncident(options);
		}
	}
}
