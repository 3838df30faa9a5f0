/*
 * Registers the report module with a MEF host, defines one permission, and exposes a Web API
 * controller over workflow approval state. At install time the module composes itself, constructs
 * the settings, status and category models against the installation core, and then initialises the
 * flow database. Most controller actions follow the same pattern: fetch the current core's
 * database, build a FlowStatus for an object and category pair, call one operation on it and wrap
 * the result in a JSON response. The rest query workflow tables directly with SQL. The controller
 * keeps no fields, so each request reloads the state it needs.
 */
using Lordenix;
using ElriDex.Enums;
using ElriDex.MEF;
using ElriDex.UserModule.Models.Permission;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using TorviVan.Attributes;
using TorviVan.Controllers;
using Evoflow;
using Evoflow.Api.Mef;
using Evoflow.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace ReportModuleApi.MEF {
	/// <summary>
	/// The Export attribute is what lets the MEF container find this class as an IMefModule.
	/// </summary>
	[Export(typeof(IMefModule))]
	public class MefModule : IMefModule {
		public Module ModuleType => Module.ReportModule;

		/// <summary>
		/// Left empty; all setup happens in Install.
		/// </summary>
		public void Initialize(MefInstallationContext context) { }

		public void Install(MefInstallationContext context) {
			// Composes this instance's imports before the tables are created, so anything
			// CreateTables relies on through composition is already in place.
			CompositionHelper.MefCompose(this);
			CreateTables(context.Core);
		}

		/// <summary>
		/// The models are constructed against the installation core first, and FlowManager
		/// initialises the flow database with that same core afterwards.
		/// </summary>
		private void CreateTables(LordenixCore core) {
			new WorkflowSettings(core);
			FlowStatus f = new FlowStatus(core);
			FlowCategory category = new FlowCategory(core);
			FlowManager.InitializeDatabase(true, core);
		}
	}
}


namespace Evoflow.Api.Mef
{
	public class Permissions : PermissionModel
	{
		/// <summary>
		/// Every Authorization attribute on the controller below refers to this key, so all of its
		/// actions share a single permission.
		/// </summary>
		public const string AUTHORIZATION_OVERVIEW = "0bd1a578-da65-47d2-8f21-f2182078396f";

		public Permissions()
		{
			// The permission's name is the constant's identifier, taken through nameof, and its
			// key is the GUID value.
			AddPermissionGroup(new PermissionGroup("Evo flow", ""))
				.AddPermissionGroup(new PermissionGroup("Evo flow", ""))

				.AddPermission(new Permission(AUTHORIZATION_OVERVIEW, nameof(AUTHORIZATION_OVERVIEW), "Shows workflows"));
		}
	}
}

namespace Evoflow.Api.Api
{
	/// <summary>
	/// Allows any origin, any header and any method for every action on this controller.
	/// </summary>
	[EnableCors("*", "*", "*")]
	public class EvoflowController : BaseApiController
	{
		#region Setting controler

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/SaveSettings")]
		public HttpResponseMessage SaveSettings(WorkflowSettings model) {
			// Persists the posted model exactly as it was bound from the request body.
			model.Save();
			return JsonResponse("Workflow settings saved.", HttpStatusCode.OK);
		}

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetSettings")]
		public HttpResponseMessage GetSettings() {
			// Returns the first stored settings record, or a freshly constructed default when none
			// exist, so the caller always receives an object rather than null.
			return JsonResponse(new WorkflowSettings().GetList<WorkflowSettings>().FirstOrDefault()
				?? new WorkflowSettings(), HttpStatusCode.OK);
		}

		#endregion

		#region Flow controller

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/StartFlow")]
		public HttpResponseMessage StartFlow(FlowCeateModel model) {
			IDatabaseObject database = ModelCoreProviderHelper.CoreFetcher().Database;
			// The new status is bound to the workflow named in the request, and is saved further
			// down only when no approval is already running.
			FlowStatus fs = new FlowStatus(new Workflow(model.WorkflowID, database), database);

			// When the object is already being approved in this category, the existing status is
			// loaded and returned, and no new flow is saved or started.
			if (FlowStatus.IsObjectBeingApproved(model.ObjectID, model.CategoryID)) {
				fs.LoadFromDatabase(model.ObjectID, model.CategoryID, database);
				return JsonResponse(fs, HttpStatusCode.OK);
			}

			// The authenticated user's ID is passed twice, once for each of the two user
			// arguments, after casting it to int.
			fs.SaveToDatabase(model.ObjectID, model.CategoryID, (int)FlowManagement.GetUserID(AuthenticatedUser), (int)FlowManagement.GetUserID(AuthenticatedUser), ModelCoreProviderHelper.CoreFetcher().Database);
			// FullyAuthorizedEvent is accessed through the type, so the handler is attached only
			// for the OnStartFlow call and detached in finally. Without that, the handler would
			// keep this controller reachable and would run for events raised by later requests.
			FlowStatus.FullyAuthorizedEvent += FlowStatus_FullyAuthorizedEvent;
			try {
				fs.OnStartFlow(new EventArgs());
			} finally {
				FlowStatus.FullyAuthorizedEvent -= FlowStatus_FullyAuthorizedEvent;
			}
			return JsonResponse(fs, HttpStatusCode.OK);
		}

		/// <summary>
		/// Writes the sender and the event arguments to the console.
		/// </summary>
		private void FlowStatus_FullyAuthorizedEvent(object sender, EventArgs e) {
			Console.WriteLine(sender);
			Console.WriteLine(e);
		}

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/CanAuthorize")]
		public HttpResponseMessage CanAuthorize(FlowCeateModel model) {
			// This constructor looks up the status by object and category, instead of creating one
			// from a workflow as StartFlow does.
			var fs = new FlowStatus(model.ObjectID, model.CategoryID, ModelCoreProviderHelper.CoreFetcher().Database);
			return JsonResponse(fs.CanAuthorize(AuthenticatedUser), HttpStatusCode.OK);
		}

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/IsRejected")]
		public HttpResponseMessage IsRejected(FlowCeateModel model) {
			var fs = new FlowStatus(model.ObjectID, model.CategoryID, ModelCoreProviderHelper.CoreFetcher().Database);
			return JsonResponse(fs.IsRejected(), HttpStatusCode.OK);
		}

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/Status")]
		public HttpResponseMessage WorkflowStatus(FlowCeateModel model) {
			IDatabaseObject database = ModelCoreProviderHelper.CoreFetcher().Database;
			FlowStatus fs = new FlowStatus(model.ObjectID, model.CategoryID, database);
			// The rejection reason is read only when the flow is rejected; otherwise the response
			// carries an empty string.
			bool isRejected = fs.IsRejected();
			string rejectionReason = "";
			if (isRejected) {
				rejectionReason = fs.GetRejectionReason();
			}
			// Combines every flag in a single response, so a client can draw its approve, reject
			// and reopen controls from one call.
			var data = new {
				CanAuthorize = fs.CanAuthorize(AuthenticatedUser),
				IsRejected = isRejected,
				IsFullyAuthorized = fs.IsFullyAuthorized(),
				CanReject = fs.CanReject(AuthenticatedUser),
				CanReopen = fs.CanReopen(database, AuthenticatedUser),
				RejectionReason = rejectionReason
			};
			return JsonResponse(data, HttpStatusCode.OK);
		}
		#endregion

		#region Flow managment

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/NextStep")]
		public HttpResponseMessage NextStep(FlowStatusModel model) {
			FlowStatus fs = new FlowStatus(model.ObjectID, model.CategoryID, ModelCoreProviderHelper.CoreFetcher().Database);
			// An ID of 0 is taken to mean that no status exists for this object and category, and
			// the action answers 404 without changing anything.
			if (fs.ID == 0) {
				return JsonResponse("Object you are trying to approve could not be found in the workflow.", HttpStatusCode.NotFound);
			}
			// First requires GetNextUser to return at least one ID, and throws
			// InvalidOperationException on an empty sequence.
			int idToBeAssigned = fs.GetNextUser((int)FlowManagement.GetUserID(AuthenticatedUser), ModelCoreProviderHelper.CoreFetcher().Database).First();
			string message = null;
			// The out message is discarded; only the boolean that says whether the step moved is
			// sent back.
			bool moved = fs.NextStep(out message, (int)FlowManagement.GetUserID(AuthenticatedUser), ModelCoreProviderHelper.CoreFetcher().Database);
			// The status is saved again whether or not NextStep moved it.
			fs.ResaveToDatabase((int)FlowManagement.GetUserID(AuthenticatedUser), ModelCoreProviderHelper.CoreFetcher().Database);
			return JsonResponse(moved, HttpStatusCode.OK);
		}

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetNextAgents")]
		public HttpResponseMessage GetNextAgents(FlowStatusModel model) {
			FlowStatus fs = new FlowStatus(model.ObjectID, model.CategoryID, ModelCoreProviderHelper.CoreFetcher().Database);
			if (fs.ID == 0) {
				return JsonResponse("Object could not be found in the workflow.", HttpStatusCode.NotFound);
			}
			// Unlike NextStep, this returns the whole sequence of candidate users, not just the
			// first.
			return JsonResponse(fs.GetNextUser((int)FlowManagement.GetUserID(AuthenticatedUser), ModelCoreProviderHelper.CoreFetcher().Database), HttpStatusCode.OK);
		}
		#endregion

		#region Flow controller fields

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetAllFlows")]
		public HttpResponseMessage GetAllFlows() {
			// Delegates straight to FlowManagement, as GetAgents and GetWorkflows below also do,
			// with no filtering in the controller.
			return JsonResponse(FlowManagement.GetFlowStatuses(ModelCoreProviderHelper.CoreFetcher().Database), HttpStatusCode.OK);
		}

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetAgents")]
		public HttpResponseMessage GetAgents() {
			return JsonResponse(FlowManagement.GetAgents(ModelCoreProviderHelper.CoreFetcher().Database), HttpStatusCode.OK);
		}

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetWorkflows")]
		public HttpResponseMessage GetWorkflows() {
			return JsonResponse(FlowManagement.GetWorkflows(ModelCoreProviderHelper.CoreFetcher().Database), HttpStatusCode.OK);
		}

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetFlowSteps/{id:int}")]
		public HttpResponseMessage GetFlowSteps(int id) {
			Dictionary<string, object> param = new Dictionary<string, object>();
			// The workflow ID is bound as a SQL parameter rather than inserted into the query
			// text.
			param.Add("@wfid", id);
			// Approver is chosen by agent type: 'A' looks up the agent name, 'G' looks up the
			// group name, and any other type yields NULL.
			DataTable data = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(@"SELECT
			iAgentID as AgentId,
			cAgentType as AgentType,
			iWorkflowStatusID as WorkflowStatusId,
			iSequenceNo as SequenceNumber,
			Approver = CASE cAgentType
					WHEN 'A' THEN (select cAgentName from AgentView where idAgents = iAgentID)
					WHEN 'G' THEN (select cGroupName from AgentGroupView where idAgentGroups = iAgentID)
					END
			from _btblCMWorkflowMembers where iWorkflowID = @wfid", param);
			return JsonResponse(data, HttpStatusCode.OK);
		}
		#endregion

		#region Stats

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetStats")]
		public HttpResponseMessage GetStats() {
			// The user ID is passed without the int cast that the other actions apply.
			return JsonResponse(UserStats.GetStats(FlowManagement.GetUserID(AuthenticatedUser)
				, ModelCoreProviderHelper.CoreFetcher().Database), HttpStatusCode.OK);
		}
		#endregion

		#region Actions
		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/Reject")]
		public HttpResponseMessage Reject(FlowModelReject model) {
			FlowStatus fs = new FlowStatus(model.ObjectID, model.CategoryID, ModelCoreProviderHelper.CoreFetcher().Database);
			if (fs.ID == 0) {
				return JsonResponse("The object you are trying to reject could not be found in the workflow.", HttpStatusCode.NotFound);
			}
			// StepsBack and the message are forwarded unchanged, so how far the flow moves back is
			// decided inside FlowStatus.Reject.
			bool result = fs.Reject((int)FlowManagement.GetUserID(AuthenticatedUser), model.Message, model.StepsBack, ModelCoreProviderHelper.CoreFetcher().Database);
			return JsonResponse(result, HttpStatusCode.OK);
		}

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/Reopen")]
		public HttpResponseMessage Reopen(FlowStatusModel model) {
			// Unlike Reject, this performs no ID check first and returns whatever Reopen reports.
			bool result = new FlowStatus(model.ObjectID, model.CategoryID, ModelCoreProviderHelper.CoreFetcher().Database).Reopen((int)FlowManagement.GetUserID(AuthenticatedUser), ModelCoreProviderHelper.CoreFetcher().Database);
			return JsonResponse(result, HttpStatusCode.OK);
		}
		#endregion

		#region History

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/FlowHistory")]
		public HttpResponseMessage FlowHistory(FlowStatusModel model) {
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("@objectid", model.ObjectID);
			param.Add("@categoryid", model.CategoryID);
			// The log is read only for the incident of the newest status row (highest ID) for the
			// pair. If no row exists, the subquery is NULL and the table comes back empty.
			DataTable data = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(@"SELECT
											iAgentID as AgentId,
											dActionDate as ActionDate,
											cResolution as Resolution,
											iIncidentActionID as ActionID,
											Agent = (SELECT cAgentName FROM AgentView WHERE idAgents = iAgentID),
											Action = (SELECT cDescription FROM _rtblIncidentAction WHERE idIncidentAction = iIncidentActionID)
											FROM _rtblIncidentLog
											WHERE iIncidentID = (select top 1 IncidentId from _as_WF_FlowStatus where ObjectID = @objectid and CategoryID = @categoryid order by ID Desc)", param);
			return JsonResponse(data, HttpStatusCode.OK);
		}

		[HttpGet]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/GetIncidentLogs")]
		public HttpResponseMessage GetIncidentLogs() {
			// Returns every incident log row with no filter or parameters, with the agent name
			// resolved for each row.
			DataTable data = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(@"SELECT idIncidentLog as UniqueId, 
										  iIncidentID as IncidentId,
										   iAgentID as AgentId,
										   dActionDate as ActionDate,
										   cResolution as Resolution,
										   cSourceContent as SourceContent,
										   bProxy as Proxy,
										  _rtblIncidentLog_iBranchID as BranchId,
										   iRejectReasonID as RejectReasonId,
										   _rtblIncidentLog_dCreatedDate as CreatedDate,
										   _rtblIncidentLog_dModifiedDate as ModifiedDate,
										   Agent = (SELECT cAgentName
													FROM AgentView
													WHERE idAgents = iAgentID)
										   FROM _rtblIncidentLog");
			return JsonResponse(data, HttpStatusCode.OK);
		}

		[HttpPost]
		[Authorization(Permissions.AUTHORIZATION_OVERVIEW)]
		[Route("api/Evoflow/PreviousSteps")]
		public HttpResponseMessage PreviousSteps(FlowStatusModel model) {
			IDatabaseObject database = ModelCoreProviderHelper.CoreFetcher().Database;
			FlowStatus fs = new FlowStatus(model.ObjectID, model.CategoryID, database);
			Workflow wf = fs.Workflow;
			List<WorkflowStep> steps = new List<WorkflowStep>();
			// Collects steps 0 to CurrentStep minus 1. For example, a CurrentStep of 3 returns
			// steps 0, 1 and 2, and a CurrentStep of 0 returns an empty list.
			for (int i = 0; i < fs.CurrentStep; i++) {
				steps.Add(wf.GetStep(i, database));
			}
			return JsonResponse(steps, HttpStatusCode.OK);
		}
		#endregion
	}
}
