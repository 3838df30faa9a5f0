/*
 * Reads and applies workflow member extension rows. GetByMemberId fetches one row by member ID,
 * and IsEditable asks whether the member at an object's current workflow status may edit that
 * object. Reopen discards an object's workflow history and starts it again on a chosen workflow.
 * Its three deletes must run in their set order: the first two find the incidents through the flow
 * status rows, which the third delete removes.
 */
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.Workflow;
using Evoflow;
using Evoflow.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Lordenix;
using Lordenix.Security.UserManagement;
using Lordenix.Data.Databases.MSSQL;

namespace BudgetModule.BLL.Services.Workflow
{
    public class WorkflowMemberExtensionService : BaseController<WorkflowMemberExtension>
    {
        public WorkflowMemberExtensionService(LordenixCore core) : base(core)
        {
        }

        public WorkflowMemberExtension GetByMemberId(long memberId)
        {
            // Returns the first matching row, or null when none matches.
            return new WorkflowMemberExtension(Core).GetList<WorkflowMemberExtension>(new System.Collections.Generic.Dictionary<string, object>
            {
                { "WorkflowMemberId", memberId }
            }).FirstOrDefault();
        }

        public bool IsEditable(Enums.Enums.WorkflowCategories category, long objectId)
        {
            // TOP 1 has no ORDER BY, so if an object has several matching rows, any of them may be
            // used. A missing member row or extension row becomes 0 through COALESCE, which means
            // not editable.
            return Core.Database.RunScalar<bool>(@"
SELECT TOP 1 COALESCE(wfme.IsEditable, 0) FROM _as_WF_FlowStatus wfs
LEFT JOIN _btblCMWorkflowMembers wfm
	ON wfs.WorkflowId = wfm.iWorkflowID
	AND wfs.StatusId = wfm.iWorkflowStatusID
LEFT JOIN _as_DORDERA_WorkflowMemberExtension wfme
	ON wfm.idWorkflowMembers = wfme.WorkflowMemberId
WHERE wfs.ObjectId = @objectId AND wfs.CategoryId = @category", new Dictionary<string, object> { { "@objectId", objectId }, { "@category", (int)category } });
        }

        public bool Reopen(FlowCeateModel model, IUser user)
        {
            var oldFlowStatus = new FlowStatus(model.ObjectID, model.CategoryID, Core.Database);
            var paramDictionary = new Dictionary<string, object>
            {
                { "@objectId", model.ObjectID },
                { "@categoryId", model.CategoryID },
            };
            // An object still under approval is left untouched, and false is returned before
            // anything is deleted.
            bool isObjectBeingApprovedByWf = FlowStatus.IsObjectBeingApproved(oldFlowStatus.ObjectID, oldFlowStatus.CategoryID);
            if (isObjectBeingApprovedByWf)
            {
                return false;
            }

            //Delete Incident logs
            Core.Database.Run(@"
DELETE FROM _rtblIncidentLog
WHERE iIncidentID IN (SELECT IC.idIncidents FROM _as_WF_FlowStatus FS
LEFT JOIN _rtblIncidents IC ON FS.IncidentId = IC.idIncidents
WHERE FS.CategoryID = @categoryId AND FS.ObjectID = @objectId)", paramDictionary);

            //Delete Incidents
            Core.Database.Run(@"
--Delete Incidents
DELETE FROM _rtblIncidents
WHERE idIncidents IN (SELECT IC.idIncidents FROM _as_WF_FlowStatus FS
LEFT JOIN _rtblIncidents IC ON FS.IncidentId = IC.idIncidents
WHERE FS.CategoryID = @categoryId AND FS.ObjectID = @objectId)", paramDictionary);

            //Delete FlowStatus
            Core.Database.Run(@"
--Delete FlowStatus
DELETE FROM _as_WF_FlowStatus
WHERE CategoryID = @categoryId AND ObjectID = @objectId", paramDictionary);

            // Built only after the old rows are gone, from the workflow named in model.WorkflowID.
            var newFlowStatus = new FlowStatus(new Evoflow.Workflow(model.WorkflowID, Core.Database), Core.Database);

            // The same user ID, cast to int from FlowManagement.GetUserID, fills both user
            // arguments. OnStartFlow runs only after the new status row has been saved.
            newFlowStatus.SaveToDatabase(model.ObjectID, model.CategoryID, (int)FlowManagement.GetUserID(user), (int)FlowManagement.GetUserID(user), Core.Database);
            newFlowStatus.OnStartFlow(new EventArgs());
            return true;
        }
    }
}
