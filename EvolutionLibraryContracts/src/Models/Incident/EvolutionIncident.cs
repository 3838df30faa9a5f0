/*
 * Maps an incident to _rtblIncidents, with IDIncidents as its single key, rebuilt on each read of
 * PrimaryKeys. Status uses the IncidentStatus type through the alias above. Several reference ids
 * such as agent, type, supplier, document and priority are held as strings, while the workflow ids
 * are ints.
 */
using IncidentStatus = Lordenix.Evolution.Incidents.IncidentHeader.IncidentStatus;
using System;
using System.Collections.Generic;

namespace EvolutionLibrary.Contracts.Models.Incident
{
    public sealed class EvolutionIncident : BaseEvolutionModel
    {
        public override Dictionary<string, object> PrimaryKeys => new Dictionary<string, object>()
        {
            {nameof(IDIncidents), IDIncidents}
        };

        public long IDIncidents { get; set; }

        public DateTime DCreated { get; set; }

        public DateTime DLastModified { get; set; }

        /// <summary>
        /// Its values come from the aliased IncidentStatus type, so they follow that type's
        /// definition.
        /// </summary>
        public IncidentStatus Status { get; set; }

        public string COurRef { get; set; }

        public string COutline { get; set; }

        public string ICurrentAgentID { get; set; }

        public string TypeID { get; set; }

        public string SupplierID { get; set; }

        public string DocumentID { get; set; }

        public string IIncidentTypeGroupID { get; set; }

        public string CYourRef { get; set; }

        public string IPriorityID { get; set; }

        /// <summary>
        /// Unlike the string ids above, the workflow ids are ints, so an unset value reads as 0.
        /// </summary>
        public int IWorkflowID { get; set; }

        public int IWorkflowStatusID { get; set; }

        public override string TableName => "_rtblIncidents";
    }
}
