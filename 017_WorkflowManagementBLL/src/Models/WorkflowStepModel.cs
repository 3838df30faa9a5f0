using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace WorkflowManagement.BLL.Models
{
    public class WorkflowStepModel
    {
        public int IdWorkflowMembers { set; get; }
        public int IdWorkflow { set; get; }
        public int WorkflowStatusId { set; get; }
        public int SequenceNo { set; get; }
        public string StatusCode { set; get; }
        public string StatusDescription { set; get; }
        public int AgentId { set; get; }
        public string AgentType { set; get; }
        public string AgentName { set; get; }
        public bool AllowReject { set; get; }
        public bool AllowCloseAfterReject { set; get; }

        /// <summary>
        /// Returns every step of workflow id, or an empty list when it has none.
        /// </summary>
        public static List<WorkflowStepModel> getWorkflowSteps(int id)
        {
            List<WorkflowStepModel> wflist = new List<WorkflowStepModel>();

            // The id is concatenated into the SQL text as an int, so only a number can reach the
            // WHERE clause.
            string qry = @"SELECT mem.idWorkflowMembers, mem.iWorkflowID as idWorkflow,  mem.iWorkflowStatusID as WorkflowStatusId, 
                                mem.iSequenceNo as SequenceNo, mem.iAgentID as AgentId, mem.cAgentType as AgentType, 
                                mem.bAllowReject as AllowReject, mem.bAllowCloseAfterReject as AllowCloseAfterReject,
                                sta.cStatusCode as StatusCode, sta.cDescription as StatusDescription, 
                                AgentName = CASE cAgentType
                                            WHEN 'A' THEN(select cAgentName from _rtblAgents where idAgents = iAgentID)
                                            WHEN 'G' THEN(select cGroupName from _rtblAgentGroups where idAgentGroups = iAgentID)
                                            END
                                    FROM _btblCMWorkflowMembers as mem
                                    LEFT JOIN _btblCMWorkflowStatus as sta on idWorkflowStatus = iWorkflowStatusID 
                                    where iWorkflowID = " + id;

            // Each row maps one-to-one to a step; the list is in whatever order the database
            // returns, not sorted by SequenceNo.
            DataTable tbl = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(qry);
            foreach (DataRow r in tbl.Rows)
            {
                WorkflowStepModel wfitem = new WorkflowStepModel();

                wfitem.IdWorkflowMembers = Convert.ToInt32(r["idWorkflowMembers"]);
                wfitem.IdWorkflow = Convert.ToInt32(r["idWorkflow"]);
                wfitem.WorkflowStatusId = Convert.ToInt32(r["WorkflowStatusId"]);
                wfitem.SequenceNo = Convert.ToInt32(r["SequenceNo"]);
                wfitem.StatusCode = r["StatusCode"].ToString();
                wfitem.StatusDescription = r["StatusDescription"].ToString();
                // Convert.ToInt32 throws on a NULL agent, so every step row needs an agent id.
                wfitem.AgentId = Convert.ToInt32(r["AgentId"]);
                wfitem.AgentType = r["AgentType"].ToString();
                wfitem.AgentName = r["AgentName"].ToString();
                wfitem.AllowReject = Convert.ToBoolean(r["AllowReject"]);
                wfitem.AllowCloseAfterReject = Convert.ToBoolean(r["AllowCloseAfterReject"]);
                
                wflist.Add(wfitem);
            }
            return wflist;
        }

        /// <summary>
        /// Inserts one step and returns the id read back afterwards.
        /// </summary>
        public static int CreateWfStep(WorkflowStepModel wfstep)
        {
            Dictionary<string, object> paramlist = new Dictionary<string, object>();

            paramlist.Add("@idWorkflow", wfstep.IdWorkflow);
            paramlist.Add("@iWorkflowStatusId", wfstep.WorkflowStatusId);
            paramlist.Add("@iSequenceNo", wfstep.SequenceNo);
            paramlist.Add("@iAgentId", wfstep.AgentId);
            paramlist.Add("@cAgentType", wfstep.AgentType);
            paramlist.Add("@bAllowReject", wfstep.AllowReject);
            paramlist.Add("@bAllowCloseAfterReject", wfstep.AllowCloseAfterReject);

            ModelCoreProviderHelper.CoreFetcher().Database.Run(@"INSERT INTO _btblCMWorkflowMembers 
            (iWorkflowID, iWorkflowStatusId, iSequenceNo, iAgentId, cAgentType, bAllowReject, bAllowCloseAfterReject)
            VALUES (@idWorkflow, @iWorkflowStatusId, @iSequenceNo, @iAgentId, @cAgentType, @bAllowReject, @bAllowCloseAfterReject)", paramlist);

            // Reads the highest id in the table rather than the id of this insert, so a concurrent
            // insert can return another row's id.
            return ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>("select top 1 idWorkflowMembers from _btblCMWorkflowMembers order by idWorkflowMembers desc");
        }

        /// <summary>
        /// IdWorkflow is passed as a parameter but the SET list never changes the owning workflow.
        /// </summary>
        public static void UpdateWfStep(WorkflowStepModel wfstep)
        {
            Dictionary<string, object> paramlist = new Dictionary<string, object>();
            paramlist.Add("@idWorkflowMembers", wfstep.IdWorkflowMembers);
            paramlist.Add("@idWorkflow", wfstep.IdWorkflow);
            paramlist.Add("@iWorkflowStatusId", wfstep.WorkflowStatusId);
            paramlist.Add("@iSequenceNo", wfstep.SequenceNo);
            paramlist.Add("@iAgentId", wfstep.AgentId);
            paramlist.Add("@cAgentType", wfstep.AgentType);
            paramlist.Add("@bAllowReject", wfstep.AllowReject);
            paramlist.Add("@bAllowCloseAfterReject", wfstep.AllowCloseAfterReject);

            ModelCoreProviderHelper.CoreFetcher().Database.Run(@"UPDATE _btblCMWorkflowMembers 
                                    SET iWorkflowStatusId = @iWorkflowStatusId,
                                        iSequenceNo = @iSequenceNo,
                                        iAgentId = @iAgentId,
                                        cAgentType = @cAgentType,
                                        bAllowReject = @bAllowReject,
                                        bAllowCloseAfterReject = @bAllowCloseAfterReject
                                   WHERE idWorkflowMembers = @idWorkflowMembers",paramlist);
        }

        /// <summary>
        /// Runs one UPDATE per entry, reusing the same parameter dictionary; an empty list does
        /// nothing.
        /// </summary>
        public static void UpdateSequenceNo(List<StepSequenceNo> wfstep)
        {
            Dictionary<string, object> paramlist = new Dictionary<string, object>();
            for(int i = 0; i < wfstep.Count; i++)
            {
                paramlist["@idWorkflowMembers"] = wfstep[i].ID;
                paramlist["@iSequenceNo"] = wfstep[i].SequenceNo;
                ModelCoreProviderHelper.CoreFetcher().Database.Run(@"UPDATE _btblCMWorkflowMembers 
                                     SET iSequenceNo = @iSequenceNo                                        
                                    WHERE idWorkflowMembers = @idWorkflowMembers", paramlist);
            }
        }

        /// <summary>
        /// Removes a step and closes the gap it leaves, e.g. deleting step 2 of 1..4 renumbers 3
        /// and 4 to 2 and 3.
        /// </summary>
        public static bool DeleteWfStep(int wfstepId)
        {
            Dictionary<string, object> paramlist = new Dictionary<string, object>();
            paramlist.Add("@idWorkflowMembers", wfstepId);

            string qry = @"SELECT iWorkflowID, iSequenceNo FROM _btblCMWorkflowMembers
                             WHERE idWorkflowMembers = @idWorkflowMembers";

            // The workflow and sequence are read before the delete, since the row is gone
            // afterwards.
            DataTable tbl = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(qry, paramlist);

            qry = @"DELETE from  _btblCMWorkflowMembers 
                                        WHERE idWorkflowMembers = @idWorkflowMembers";

            ModelCoreProviderHelper.CoreFetcher().Database.Run(qry, paramlist);

            Dictionary<string, object> paramlist2 = new Dictionary<string, object>();

            // Rows[0] throws when wfstepId matches no row, after the delete has already run.
            paramlist2.Add("@idWorkflow", tbl.Rows[0]["iWorkflowID"]);
            paramlist2.Add("@iSequenceNo", tbl.Rows[0]["iSequenceNo"]);

            qry = @"UPDATE _btblCMWorkflowMembers
                    SET iSequenceNo = iSequenceNo - 1
                    WHERE iWorkflowID = @idWorkflow
                    AND iSequenceNo > @iSequenceNo";

            ModelCoreProviderHelper.CoreFetcher().Database.Run(qry, paramlist2);

            // Returns true whenever no exception was thrown.
            return true;
        }

    }
}
