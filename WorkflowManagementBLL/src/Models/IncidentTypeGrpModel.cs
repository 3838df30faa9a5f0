/*
 * Reads every incident type group row into a list of IncidentTypeGrpModel, one object per row,
 * with no filtering or ordering.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class IncidentTypeGrpModel
    {
        public int Id { get; set; }
        public int IdIncidentTypeGroup { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public static List<IncidentTypeGrpModel> getIncidentTypeGroups()
        {
            List<IncidentTypeGrpModel> incidentTypeGroup = new List<IncidentTypeGrpModel>();
            string sql = "SELECT idIncidentTypeGroup, cName, cDescription from _btblCMIncidentTypeGroup"; 
 
            DataTable dt = ModelCoreProviderHelper.CoreFetcher().Database.FillTable(sql);
            foreach (DataRow dr in dt.Rows)
            {
                IncidentTypeGrpModel m = new IncidentTypeGrpModel();
                // Id and IdIncidentTypeGroup both take the same column, so either can serve as the
                // key.
                m.Id = Convert.ToInt32(dr["idIncidentTypeGroup"]);
                m.IdIncidentTypeGroup = Convert.ToInt32(dr["idIncidentTypeGroup"]);
                m.Name = dr["cName"].ToString();
                // A NULL cDescription becomes an empty string, because DBNull.ToString() returns
                // an empty string.
                m.Description = dr["cDescription"].ToString();

                incidentTypeGroup.Add(m);
            }
            return incidentTypeGroup;
        }

    }

}
