/*
 * Loads the incident action lookup table into memory: GetAllActions runs one query over every row
 * of _rtblIncidentAction and builds one IncidentAction per row. Each object holds the same core
 * reference and is filled by LoadFromRow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lordenix.Helpers.Extentions;

namespace Lordenix.Evolution.Incidents
{
    public class IncidentAction
    {
        private int id;
        private readonly LordenixCore lordenixCore;
        
        public IncidentAction(LordenixCore core)
        {
            this.lordenixCore = core;
        }

        public int ID
        {
            get
            {
                return this.id;
            }
        }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// An empty table gives an empty list. The DataTable is disposed once its rows have been
        /// copied into objects.
        /// </summary>
        static public List<IncidentAction> GetAllActions(LordenixCore core)
        {
            List<IncidentAction> actions = new List<IncidentAction>();
            string sql = "select * from [_rtblIncidentAction]";
            using (System.Data.DataTable dataTable = core.Database.FillTable(sql))
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    IncidentAction action = new IncidentAction(core);
                    action.LoadFromRow(row);
                    actions.Add(action);
                }
            }
            return actions;
        }

        private void LoadFromRow(System.Data.DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentException("Row cannot be null.");
            }
            // Name is read from the cDescription column and Description from cPDescription, so
            // neither property comes from a column of the same name.
            Name = row.FieldOrDefault<string>("cDescription");
            Description = row.FieldOrDefault<string>("cPDescription");
            id = row.FieldOrDefault<int>("idIncidentAction");
        }
    }
}
