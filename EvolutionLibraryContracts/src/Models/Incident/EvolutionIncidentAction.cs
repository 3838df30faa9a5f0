/*
 * Maps an incident action to _rtblIncidentAction, keyed by idIncidentAction through nameof.
 */
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.Incident
{
    public sealed class EvolutionIncidentAction : BaseEvolutionModel
    {
        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
        {
            {nameof(idIncidentAction), idIncidentAction}
        };

        public long idIncidentAction { get; set; }

        public string cDescription { get; set; }

        public override string TableName => "_rtblIncidentAction";
    }
}
