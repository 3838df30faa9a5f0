/*
 * Reads and maintains incident types, each stored as a row in _rtblIncidentType plus an extension
 * row in _as_wf_IncidentTypeExt that holds workflow type and branch. The reads join both tables
 * with group, workflow and workflow type names. Create and update write the base row first and
 * then the extension row, keyed by the incident type ID. Delete runs only when no incident uses
 * the type, and it removes the extension and user group link rows before the base row. Every
 * database call fetches the core again through ModelCoreProviderHelper.CoreFetcher().
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class IncidentTypeMgmtModel
    {
        public int IdIncidentType { get; set; }
        public string Description { get; set; }
        public int IncidentTypeGroupID { get; set; }
        public string GrpName { get; set; }
        public int WorkflowID { get; set; }
        public string WfName { get; set; }
        public bool AllowOverrideIncidentType { get; set; }
        public bool POIncidentType { get; set; }
        public string DefaultOutline { get; set; }
        public bool Active { get; set; }
        public int BranchID { get; set; }
        public int WorkflowTypeID { get; set; }
        public string WftypeName { get; set; }

        /// <summary>
        /// Returns only incident types that have an extension row and a known workflow type,
        /// because the inner joins drop any type missing either. The left joins keep types whose
        /// group or workflow row is absent.
        /// </summary>
        public static List<IncidentTypeMgmtModel> getIncidenttypeAll()
        {
            List<IncidentTypeMgmtModel> IncidentTypes = new List<IncidentTypeMgmtModel>();
            string sql = @"SELECT itype.idIncidentType, itype.cDescription, 
		                                itype.iIncidentTypeGroupID, itypegroup.cName as grpName,
		                                itype.iWorkflowID, wf.cName as wfName,
		                                itype.bAllowOverrideIncidentType, itype.bPOIncidentType, itype.cDefaultOutline, 
		                                itype.bActive, wftype.cName as wftypeName, itypeExt.*
                                  FROM _rtblIncidentType as itype
                                  left join _btblCMIncidentTypeGroup as itypegroup 
		                                on itype.iIncidentTypeGroupID = itypegroup.idIncidentTypeGroup
                                  left join _btblCMWorkflow as wf
		                                on itype.iWorkflowID = wf.idWorkflow
                                  inner join  _as_wf_IncidentTypeExtView as itypeExt
		                                on itype.idIncidentType = itypeExt.IncidentTypeID
                                  inner join _as_wf_WorkflowType wftype 
		                                on itypeExt.WorkflowTypeID = wftype.idWorkflowType";

            // Columns are read by name, so BranchID and WorkflowTypeID come from the extension
            // view through itypeExt.*.
            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                IncidentTypeMgmtModel m = new IncidentTypeMgmtModel();

                m.IdIncidentType = Convert.ToInt32(dr["idIncidentType"]);
                m.Description = dr["cDescription"].ToString();
                // iIncidentTypeGroupID and iWorkflowID come from the base table, so
                // Convert.ToInt32 still needs a value there even when the joined name is missing.
                m.IncidentTypeGroupID = Convert.ToInt32(dr["iIncidentTypeGroupID"]);
                // grpName and wfName come from left joins; when there is no match the value is
                // DBNull, and ToString() turns it into an empty string.
                m.GrpName = dr["grpName"].ToString();
                m.WorkflowID = Convert.ToInt32(dr["iWorkflowID"]);
                m.WfName = dr["wfName"].ToString();
                m.AllowOverrideIncidentType = Convert.ToBoolean(dr["bAllowOverrideIncidentType"]);
                m.POIncidentType = Convert.ToBoolean(dr["bPOIncidentType"]);
                m.DefaultOutline = dr["cDefaultOutline"].ToString();
                m.Active = Convert.ToBoolean(dr["bActive"]);
                // Convert.ToInt32 throws on DBNull, so a NULL branchID in the extension view stops
                // the whole load.
                m.BranchID = Convert.ToInt32(dr["branchID"]);
                m.WorkflowTypeID = Convert.ToInt32(dr["WorkflowTypeID"]);
                m.WftypeName = dr["wftypeName"].ToString();

                IncidentTypes.Add(m);
            }
            return IncidentTypes;
        }

        /// <summary>
        /// Uses the same joins as getIncidenttypeAll, filtered to one ID, and returns a raw
        /// DataTable whose columns are aliased to the property names, for example Description and
        /// GrpName. An unknown ID, or one without an extension row, yields an empty table.
        /// </summary>
        public static DataTable getIncidenttype(int id)
        {
            var query = new Dictionary<string, object>
            {
                {"@idIncidentType", id}
            };

            string sql = @"SELECT itype.idIncidentType as IdIncidentType, itype.cDescription as Description, 
		                                itype.iIncidentTypeGroupID as IncidentTypeGroupID, itypegroup.cName as GrpName,
		                                itype.iWorkflowID as WorkflowID, wf.cName as WfName,
		                                itype.bAllowOverrideIncidentType as AllowOverrideIncidentType, itype.bPOIncidentType as POIncidentType, 
                                        itype.cDefaultOutline as DefaultOutline, itype.bActive as Active , wftype.cName as WftypeName, itypeExt.*
                                  FROM _rtblIncidentType as itype
                                  left join _btblCMIncidentTypeGroup as itypegroup 
		                                on itype.iIncidentTypeGroupID = itypegroup.idIncidentTypeGroup
                                  left join _btblCMWorkflow as wf
		                                on itype.iWorkflowID = wf.idWorkflow
                                  inner join  _as_wf_IncidentTypeExtView as itypeExt
		                                on itype.idIncidentType = itypeExt.IncidentTypeID
                                  inner join _as_wf_WorkflowType wftype 
		                                on itypeExt.WorkflowTypeID = wftype.idWorkflowType
                                WHERE itype.idIncidentType = @idIncidentType";
            return ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql, query);
        }


        /// <summary>
        /// Creates an incident type in two steps and returns its new ID. Returns -1 without
        /// touching the database when Description is null or empty; no other field is checked.
        /// </summary>
        public static int CreateIncidenttype(IncidentTypeMgmtModel incidentType)
        {
            if (string.IsNullOrEmpty(incidentType.Description))
            {
                return -1;
            }
            else
            {
                var query = new Dictionary<string, object>
                {
                    {"@cDescription", incidentType.Description},
                    {"@iIncidentTypeGroupID", incidentType.IncidentTypeGroupID},
                    {"@iWorkflowID", incidentType.WorkflowID},
                    {"@bAllowOverrideIncidentType", incidentType.AllowOverrideIncidentType},
                    {"@bPOIncidentType", incidentType.POIncidentType},
                    {"@cDefaultOutline", incidentType.DefaultOutline},
                    {"@bActive", incidentType.Active}
                };

                // The INSERT fixes iEscGroupID at 0, bAllowOverride at 1 and bRequireContract at
                // 0. The trailing SELECT reads SCOPE_IDENTITY() in the same batch, so the returned
                // ID belongs to this insert.
                string sql = @"INSERT INTO _rtblIncidentType 
            (cDescription, iIncidentTypeGroupID, iWorkflowID, bAllowOverrideIncidentType, bPOIncidentType,
                cDefaultOutline,bActive, iEscGroupID, bAllowOverride, bRequireContract )
            VALUES (@cDescription, @iIncidentTypeGroupID, @iWorkflowID, @bAllowOverrideIncidentType, @bPOIncidentType,
                @cDefaultOutline, @bActive, 0, 1, 0);
            SELECT CAST(SCOPE_IDENTITY() AS int)";

                //get last insert incidenttypeid


                int last_insert_incidenttype_id = ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sql, query);


                // The extension row must be inserted after the base row because it is keyed by the
                // ID that RunScalar just returned.
                var query2 = new Dictionary<string, object>
                {
                    {"@incidentTypeID", last_insert_incidenttype_id},  
                    {"@workflowTypeID", incidentType.WorkflowTypeID},
                    {"@branchID", incidentType.BranchID}   
                };

                // BranchID and WorkflowTypeID live only in this table, so without this insert the
                // type would be missing from the inner-joined reads above.
                string sql2 = @"INSERT INTO _as_wf_IncidentTypeExt 
            (IncidentTypeID,WorkflowTypeID, BranchID)
            VALUES (@incidentTypeID, @workflowTypeID, @branchID)";

                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql2, query2);

                return last_insert_incidenttype_id;
            }
        }


        /// <summary>
        /// Overwrites every editable base column for IdIncidentType, then the extension row's
        /// workflow type and branch. Description is not checked here, and an ID with no matching
        /// rows updates nothing.
        /// </summary>
        public static void UpdateIncidenttype(IncidentTypeMgmtModel incidentType)
        {
            var query = new Dictionary<string, object>
            {
                {"@idIncidentType", incidentType.IdIncidentType},
                {"@cDescription", incidentType.Description},
                {"@iIncidentTypeGroupID", incidentType.IncidentTypeGroupID},
                {"@iWorkflowID", incidentType.WorkflowID},
                {"@bAllowOverrideIncidentType", incidentType.AllowOverrideIncidentType},
                {"@bPOIncidentType", incidentType.POIncidentType},
                {"@cDefaultOutline", incidentType.DefaultOutline},
                {"@bActive", incidentType.Active}
            };


            string sql = @"UPDATE _rtblIncidentType 
                                    SET cDescription = @cdescription,
                                        iIncidentTypeGroupID = @iIncidentTypeGroupID,
                                        iWorkflowID = @iWorkflowID,
                                        bAllowOverrideIncidentType = @bAllowOverrideIncidentType,
                                        bPOIncidentType = @bPOIncidentType,
                                        cDefaultOutline = @cDefaultOutline,
                                        bActive = @bActive
                                    WHERE idIncidentType = @idIncidentType";
            ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);




            // This is a second, separate statement; if the type has no extension row, this UPDATE
            // matches nothing and no row is created.
            var query2 = new Dictionary<string, object>
                {
                    {"@incidentTypeID", incidentType.IdIncidentType},
                    {"@workflowTypeID", incidentType.WorkflowTypeID},
                    {"@branchID", incidentType.BranchID}  
                };

            string sql2 = @"UPDATE  _as_wf_IncidentTypeExt 
                                    SET WorkflowTypeID = @workflowTypeID,
                                        BranchID = @branchID
                                    WHERE IncidentTypeID = @incidentTypeID";
            ModelCoreProviderHelper.CoreFetcher().Database.Run(sql2, query2);
        }

        /// <summary>
        /// Returns false and deletes nothing while any row in _rtblIncidents still references the
        /// type; otherwise deletes and returns true.
        /// </summary>
        public static bool DeleteIncidenttype(int incidenttypeId)
        {
            var query = new Dictionary<string, object>
            {
                {"@idIncidentType", incidenttypeId}
            };

            string sql = "SELECT count(*) from _rtblIncidents where iIncidentTypeID = @idIncidentType";
            // count(*) is never negative, so <= 0 means exactly zero incidents.
            if (ModelCoreProviderHelper.CoreFetcher().Database.RunScalar<int>(sql, query) <= 0)
            {
                //delete ext table
                sql = @"DELETE from  _as_wf_IncidentTypeExt 
                                            WHERE IncidentTypeID = @idIncidentType";
                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);

                //delete user group table
                sql = @"DELETE from  _as_epo_UsergroupOnIncident 
                                            WHERE IncidentTypeID = @idIncidentType";
                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);

                // The base row is deleted last, after the extension and user group link rows that
                // point to it; all three statements reuse the same @idIncidentType parameter.
                sql = @"DELETE from  _rtblIncidentType 
                                            WHERE idIncidentType = @idIncidentType";
                ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);



                return true;
            }

            return false;
        }

    }


}
