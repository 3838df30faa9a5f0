/*
 * Reads and maintains workflows in _btblCMWorkflow: a full list, a single-row DataTable, create,
 * update and a guarded delete. Delete first counts the incidents and incident types that reference
 * the workflow, and goes ahead only when both counts are zero. It then removes the workflow's
 * _btblCMWorkflowMembers rows before the workflow row itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class WorkflowMgmtModel
    {
        public int Id { get; set; }
        public int idWorkflow { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public static List<WorkflowMgmtModel> getWorkflows()
        {
            List<WorkflowMgmtModel> wfs = new List<WorkflowMgmtModel>();
            string sql = "SELECT idWorkflow, cName, cDescription from _btblCMWorkflow"; 

            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                WorkflowMgmtModel m = new WorkflowMgmtModel();
                // Id and idWorkflow are filled from the same column; UpdateWorkflow reads
                // idWorkflow, so that is the one that must be set.
                m.Id = Convert.ToInt32(dr["idWorkflow"]);
                m.idWorkflow = Convert.ToInt32(dr["idWorkflow"]);
                m.Name = dr["cName"].ToString();
                m.Description = dr["cDescription"].ToString();

                wfs.Add(m);
            }
            return wfs;
        }

        /// <summary>
        /// Returns columns idWorkflow, Name and Description, or an empty table when the ID is
        /// unknown.
        /// </summary>
        public static DataTable getWfOnId(int id)
        {
            var query = new Dictionary<string, object>
            {
                {"@idWorkflow", id}
            };

            string sql = @"SELECT idWorkflow, cName as Name, cDescription as Description from _btblCMWorkflow
                                    WHERE idWorkflow = @idWorkflow";
            return ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql, query);
        }


        /// <summary>
        /// Returns -1 without inserting when Name or Description is null or empty. Otherwise it
        /// inserts with bPOWorkflow fixed at 1 and branch 0 and returns the new identity.
        /// </summary>
        public static int CreateWorkflow(WorkflowMgmtModel wrkflow)
        {
            if (string.IsNullOrEmpty(wrkflow.Name) || string.IsNullOrEmpty(wrkflow.Description))
            {
                return -1;
            }
            else
            {
                var query = new Dictionary<string, object>
                {
                    {"@cname", wrkflow.Name},
                    {"@cdescription", wrkflow.Description}
                };

                string sql = @"INSERT INTO _btblCMWorkflow 
            (cName,cDescription,bPOWorkflow,_btblCMWorkflow_iBranchID)
            VALUES (@cname, @cdescription, 1, 0)";

                //get last insert wrkflow id
                sql += "; SELECT CAST(SCOPE_IDENTITY() AS int)";
                // The appended SELECT runs in the same batch as the INSERT, so SCOPE_IDENTITY()
                // returns this row's ID.
                int last_insert_wrkflow_id = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sql, query);
                return last_insert_wrkflow_id;
            }
        }


        /// <summary>
        /// Keys the update on idWorkflow, not Id; a model built with only Id set targets idWorkflow
        /// 0.
        /// </summary>
        public static void UpdateWorkflow(WorkflowMgmtModel wrkflow)
        {
            var query = new Dictionary<string, object>
            {
                {"@idWorkflow", wrkflow.idWorkflow},
                {"@cname", wrkflow.Name},
                {"@cdescription", wrkflow.Description}
            };

            string sql = @"UPDATE _btblCMWorkflow 
                                    SET cName = @cname,
                                        cDescription = @cdescription
                                       WHERE idWorkflow = @idWorkflow";
            ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);
        }

        public static bool DeleteWorkflow(int wrkflowId)
        {
            var query = new Dictionary<string, object>
            {
                {"@iWorkflowID", wrkflowId}
            };

            // Both counts run every time, even when the first already blocks deletion. COUNT(*)
            // returns 0 when no rows match, so each flag is false only when nothing refers to the
            // workflow.
            bool hasIncidents = (ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(
                @"SELECT COALESCE(
						(SELECT COUNT(*) FROM _rtblIncidents WHERE iWorkflowID = @iWorkflowID)
						, 0
					)", query) > 0);

            bool hasIncidentTypes = (ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(
                @"SELECT COALESCE(
						(SELECT COUNT(*) FROM _rtblIncidentType WHERE iWorkflowID = @iWorkflowID)
						, 0
					)", query) > 0);

            // Example: a workflow used by two incident types but no incidents gives
            // hasIncidentTypes true, so nothing is deleted and false is returned.
            if (!hasIncidentTypes && !hasIncidents)
            {
                //delete workflow members
                string sql = @"DELETE from  _btblCMWorkflowMembers 
                                           WHERE iWorkflowID = @iWorkflowID";
                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);

                // The workflow row goes last, after its member rows, reusing @iWorkflowID against
                // the idWorkflow column.
                sql = @"DELETE from  _btblCMWorkflow 
                                           WHERE idWorkflow = @iWorkflowID";
                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);

                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
