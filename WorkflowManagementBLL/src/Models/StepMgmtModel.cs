/*
 * Reads and maintains workflow statuses in _btblCMWorkflowStatus: a sorted list, a single-row
 * DataTable, create, update and a guarded delete. Delete refuses while any _btblCMWorkflowMembers
 * row refers to the status, so a status in use by a workflow stays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class StepMgmtModel
    {
        public int IdWorkflowStatus { get; set; }
        public string StatusCode { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Returns every status ordered by status code; an empty table gives an empty list.
        /// </summary>
        public static List<StepMgmtModel> getStepsAll()
        {
            List<StepMgmtModel> wfStatus = new List<StepMgmtModel>();
            string sql = "SELECT idWorkflowStatus, cStatusCode, cDescription from _btblCMWorkflowStatus order by cStatusCode"; 

            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                StepMgmtModel m = new StepMgmtModel();
                m.IdWorkflowStatus = Convert.ToInt32(dr["idWorkflowStatus"]);
                m.StatusCode = dr["cStatusCode"].ToString();
                m.Description = dr["cDescription"].ToString();

                wfStatus.Add(m);
            }
            return wfStatus;
        }

        /// <summary>
        /// Returns a DataTable with columns idWorkflowStatus, statusCode and description; the table
        /// is empty when no status has this ID.
        /// </summary>
        public static DataTable getStep(int id)
        {
            var query = new Dictionary<string, object>
            {
                {"@idWorkflowStatus", id}
            };

            string sql = @"SELECT idWorkflowStatus, cStatusCode as statusCode, cDescription as description from _btblCMWorkflowStatus
                                WHERE idWorkflowStatus = @idWorkflowStatus";
            return ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql, query);
        }


        /// <summary>
        /// Returns -1 without inserting when StatusCode or Description is null or empty. Otherwise
        /// it inserts and returns the new identity, read by SCOPE_IDENTITY() in the same batch.
        /// Duplicate status codes are not checked here.
        /// </summary>
        public static int CreateStep(StepMgmtModel step)
        {
            if (string.IsNullOrEmpty(step.StatusCode) || string.IsNullOrEmpty(step.Description))
            {
                return -1;
            }
            else
            {
                var query = new Dictionary<string, object>
                {
                    {"@cStatusCode", step.StatusCode},
                    {"@cdescription", step.Description}
                };

                string sql = @"INSERT INTO _btblCMWorkflowStatus 
            (cStatusCode,cDescription)
            VALUES (@cStatusCode, @cdescription);
            SELECT CAST(SCOPE_IDENTITY() AS int)";

                //get last insert step id
                int last_insert_step_id = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sql, query);
                return last_insert_step_id;
            }
        }


        /// <summary>
        /// Overwrites both code and description for IdWorkflowStatus with no emptiness check,
        /// unlike CreateStep; an unknown ID updates no row.
        /// </summary>
        public static void UpdateStep(StepMgmtModel step)
        {
            var query = new Dictionary<string, object>
            {
                {"@idWorkflowStatus", step.IdWorkflowStatus},
                {"@cStatusCode", step.StatusCode},
                {"@cdescription", step.Description}
            };

            string sql = @"UPDATE _btblCMWorkflowStatus 
                                    SET cStatusCode = @cStatusCode,
                                        cDescription = @cdescription
                                       WHERE idWorkflowStatus = @idWorkflowStatus";

            ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);
        }

        /// <summary>
        /// Deletes the status and returns true only when no workflow member row uses it; otherwise
        /// returns false and leaves it in place.
        /// </summary>
        public static bool DeleteStep(int stepId)
        {
            var query = new Dictionary<string, object>
            {
                {"@idWorkflowStatus", stepId}
            };

            string sql = @"select count(*) 
                            from _btblCMWorkflowMembers where iWorkflowStatusID = @idWorkflowStatus";
            // The same query dictionary feeds both the count and the DELETE, since both use
            // @idWorkflowStatus.
            if (ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sql, query) <= 0)
            {
                sql = @"DELETE from  _btblCMWorkflowStatus 
                                           WHERE idWorkflowStatus = @idWorkflowStatus";
                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);
                return true;
            }

            return false;
        }


    }
}
