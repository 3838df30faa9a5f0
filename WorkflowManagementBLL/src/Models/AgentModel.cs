/*
 * Loads every agent and every agent group into one list of AgentModel. It reads two views in turn
 * and tags each row's source in AgentType. IDs come from separate tables, so the same AgentId can
 * appear once as an agent and once as a group, and only AgentType tells them apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class AgentModel
    {
        public int AgentId { get; set; }
        public string AgentName { get; set; }
        public string AgentType { get; set; }

        public static List<AgentModel> getAgentsAll()
        {
            List<AgentModel> agents = new List<AgentModel>();
   
            //get agents
            string sql = "SELECT idAgents as AgentId, cAgentName as AgentName from AgentView"; 
            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                AgentModel m = new AgentModel();
                m.AgentId = Convert.ToInt32(dr["AgentId"]);
                m.AgentName = dr["AgentName"].ToString();
                // "A" marks a row from AgentView; group rows below get "G".
                m.AgentType = "A";
                agents.Add(m);
            }

            //get agent groups
            sql = "SELECT idAgentGroups as AgentId, cGroupName as AgentName from AgentGroupView";
            dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                AgentModel m = new AgentModel();
                m.AgentId = Convert.ToInt32(dr["AgentId"]);
                m.AgentName = dr["AgentName"].ToString();
                m.AgentType = "G";
                agents.Add(m);
            }
            // Agents come before groups because both loops append to the same list.
            return agents;
        }

    }
}
