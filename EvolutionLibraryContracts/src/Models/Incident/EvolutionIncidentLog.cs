/*
 * Maps an incident log entry to _rtblIncidentLog. The action, agent and new agent each carry both
 * an int id and a string field.
 */
using System;
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.Incident
{
    public sealed class EvolutionIncidentLog : BaseEvolutionModel
    {
        /// <summary>
        /// The key text "IdIncidentLog" is a literal and starts with a capital I, unlike the
        /// property idIncidentLog.
        /// </summary>
        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
        {
            {"IdIncidentLog", idIncidentLog}
        };

        public long idIncidentLog { get; set; }

        public int iIncidentID { get; set; }

        public int iIncidentActionID { get; set; }

        public string IncidentAction { get; set; }

        public DateTime dActionDate { get; set; }

        public string cResolution { get; set; }

        public int iAgentID { get; set; }

        public string Agent { get; set; }

        public int iNewAgentID { get; set; }

        public string NewAgent { get; set; }

        public override string TableName => "_rtblIncidentLog";
    }
}
