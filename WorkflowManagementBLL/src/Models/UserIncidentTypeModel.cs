/*
 * Manages links between agent groups and incident types in _as_epo_UsergroupOnIncident.
 * getUserIncidenttype lists the groups linked to one incident type with each link's own id.
 * getAllUser lists the groups not linked to that type, so together the two split all agent groups
 * into two sets. DeleteUserGrp removes one link by its link id, and AddUserGroups inserts many
 * links in one statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class UserIncidenttypeModel
    {

        public int ID { get; set; }
        public int IdAgentGroups { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int IncidentTypeId { get; set; }

        /// <summary>
        /// ID holds the link row's id, which DeleteUserGrp expects; IdAgentGroups holds the group
        /// itself.
        /// </summary>
        public static List<UserIncidenttypeModel> getUserIncidenttype(int id)
        {
            var query = new Dictionary<string, object>
            {
                {"@id", id}
            };

            // The incident type filter sits in the join condition; with an inner join this gives
            // the same rows as a WHERE clause.
            string sql = @"select id, idAgentGroups, cGroupName, cDescription, IncidentTypeID  from _rtblAgentGroups agentgrp
                                inner join _as_epo_UsergroupOnIncident usergrpincident 
                                on agentgrp.idAgentGroups = usergrpincident.UserGroupID
                                and IncidentTypeID = @id";
            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql, query);

            List<UserIncidenttypeModel> usergrpincidenttypeList = new List<UserIncidenttypeModel>();
            foreach (DataRow dr in dt.Rows)
            {
                UserIncidenttypeModel m = new UserIncidenttypeModel();
                m.ID = Convert.ToInt32(dr["id"]);
                m.IdAgentGroups = Convert.ToInt32(dr["idAgentGroups"]);
                m.Name = dr["cGroupName"].ToString();
                m.Description = dr["cDescription"].ToString();
                m.IncidentTypeId = Convert.ToInt32(dr["IncidentTypeID"]);
                usergrpincidenttypeList.Add(m);
            }
            return usergrpincidenttypeList;
        }

        /// <summary>
        /// ID and IncidentTypeId stay 0 on these results because the query returns no link columns.
        /// A group linked to no incident type at all is included.
        /// </summary>
        public static List<UserIncidenttypeModel> getAllUser(int id)
        {
            var query = new Dictionary<string, object>
            {
                {"@id", id}
            };

            string sql = @"select idAgentGroups, cGroupName, cDescription from _rtblAgentGroups agentgrp
                                where not exists ( select UserGroupID from _as_epo_UsergroupOnIncident as usergrpincident 
	                                               where  usergrpincident.IncidentTypeID = @id 
							                                       and agentgrp.idAgentGroups = usergrpincident.UserGroupID)";
            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql, query);

            List<UserIncidenttypeModel> usergrpincidenttypeList = new List<UserIncidenttypeModel>();
            foreach (DataRow dr in dt.Rows)
            {
                UserIncidenttypeModel m = new UserIncidenttypeModel();
                m.IdAgentGroups = Convert.ToInt32(dr["idAgentGroups"]);
                m.Name = dr["cGroupName"].ToString();
                m.Description = dr["cDescription"].ToString();
                usergrpincidenttypeList.Add(m);
            }
            return usergrpincidenttypeList;
        }


        /// <summary>
        /// id is the link row id from getUserIncidenttype, not a group or incident type ID; an
        /// unknown id deletes nothing.
        /// </summary>
        public static void DeleteUserGrp(int id)
        {
            var query = new Dictionary<string, object>
            {
                {"@id", id}
            };

            string sql = @"DELETE from  _as_epo_UsergroupOnIncident 
                                        WHERE id = @id";
            ModelCoreProviderHelper.CoreFetcher().Database.Run(sql, query);
        }


        /// <summary>
        /// Builds one multi-row VALUES list from the group IDs. For Usergrp [3, 7] and ID 12, the
        /// loop yields "(3, 12),(7, 12),", the trailing comma is cut, and the statement inserts two
        /// rows. An empty list returns before any SQL runs.
        /// </summary>
        public static void AddUserGroups(UserGrpsIncidentType usergrps)
        {
            string values = "";
            foreach (int usergrp in usergrps.Usergrp)
            {
                // Widening to long does not change the text that string.Format produces.
                long longid = usergrp;
                values += string.Format("({0}, {1}),", longid, usergrps.ID);
            }
            if (values.Length > 0)
            {
                values = values.Substring(0, values.Length - 1);
            }
            else
            {
                return;
            }

            string sql = @"INSERT INTO  _as_epo_UsergroupOnIncident 
            (UserGroupID,IncidentTypeID) 
            VALUES ";
            ModelCoreProviderHelper.CoreFetcher().Database.Run(sql + values);
        }
    }
}
