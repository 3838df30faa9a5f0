/*
 * Represents one logged step of an incident, tied to its IncidentHeader. CreateFromDataRow turns
 * existing log rows into objects. Save writes a new log entry through the _rspIncidentLogPost
 * stored procedure and keeps the value it returns as the entry's id. The parent supplies the
 * incident id, the database access and the fallback agent.
 */
using System;
using System.Data;
using Lordenix.Helpers.Extentions;

namespace Lordenix.Evolution.Incidents
{
    public class IncidentDetail
    {
        private readonly IncidentHeader parent;
        private int id;
        private DateTime actionDate;

        public IncidentDetail(IncidentHeader parent)
        {
            this.parent = parent;
        }

        public int IncindentAction { get; set; }

        public string Resolution { get; set; }

        public int ActionAgentID { get; set; }

        public int NewAgentID { get; set; }

        public DateTime ActionDate
        {
            get { return this.actionDate; }
            set { this.actionDate = value; }
        }

        public void Save()
        {
            // The placeholders map in order to the header id, the action id, the escaped
            // resolution text, the agent and the new agent. When ActionAgentID is 0, the parent's
            // CurrentEvolutionUserID is sent instead: with 0 and 7, @tliAgentID becomes 7. The
            // action date comes from the server's GETDATE(), not from ActionDate, and proxy is
            // always 0.
            string sql = string.Format(
@"DECLARE @RC int
DECLARE @tliID int
DECLARE @tliIncidentID int
DECLARE @tldActionDate datetime
DECLARE @tliIncidentActionID int
DECLARE @tlcResolution nvarchar(max)
DECLARE @tliAgentID int
DECLARE @tlbProxy bit
DECLARE @tliNewAgentID int

-- TODO: Set parameter values here.
SELECT @tliID = 0
SELECT @tliIncidentID = '{0}'
SELECT @tldActionDate = GETDATE()
SELECT @tliIncidentActionID = {1}
SELECT @tlcResolution = '{2}'
SELECT @tliAgentID = {3}
SELECT @tlbProxy = 0
SELECT @tliNewAgentID = {4}


EXECUTE @RC = [_rspIncidentLogPost] 
   @tliID
  ,@tliIncidentID
  ,@tldActionDate
  ,@tliIncidentActionID
  ,@tlcResolution
  ,@tliAgentID
  ,@tlbProxy
  ,@tliNewAgentID

select @RC",
            this.parent.ID,
            IncindentAction,
            this.parent.core.Database.SafeString(Resolution),
            this.ActionAgentID != 0 ? this.ActionAgentID : this.parent.CurrentEvolutionUserID, NewAgentID);
            // The batch ends with select @RC, so the first column of the first row holds the
            // procedure's return code. With no rows, id keeps its previous value.
            using (System.Data.DataTable dataTable = parent.core.Database.FillTable(sql))
            {
                if (dataTable.Rows.Count > 0)
                {
                    id = dataTable.Rows[0].FieldOrDefault<int>(0);
                }
            }
        }

        /// <summary>
        /// Builds a detail from an existing log row without touching the database. idIncidentLog
        /// becomes id, and the parent is attached but not read.
        /// </summary>
        public static IncidentDetail CreateFromDataRow(DataRow row, IncidentHeader parent)
        {
            return new IncidentDetail(parent)
            {
                 ActionAgentID = row.FieldOrDefault<int>("iAgentID"),
                 actionDate = row.FieldOrDefault<DateTime>("dActionDate"),
                 IncindentAction = row.FieldOrDefault<int>("iIncidentActionID"),
                 NewAgentID = row.FieldOrDefault<int>("iNewAgentID"),
                 Resolution = row.FieldOrDefault<string>("cResolution"),
                 id = row.FieldOrDefault<int>("idIncidentLog")
            };
        }
    }
}
