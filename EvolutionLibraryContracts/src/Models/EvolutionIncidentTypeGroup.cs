/*
 * Plain data holder for one incident type group record. Unlike the BaseEvolutionModel subclasses,
 * it declares no table name, no primary keys and no store for user-defined fields, and its
 * prefixed properties keep their names as they stand.
 */
using System;
using EvolutionLibrary.Contracts.Models.BaseClasses;

namespace EvolutionLibrary.Contracts.Models
{
    public class EvolutionIncidentTypeGroup
    {
        public long IdIncidentTypeGroup { get; set; }
        public string CName { get; set; }
        public string CDescription { get; set; }
        public long _btblCMIncidentTypeGroup_iBranchID { get; set; }
        public DateTime _btblCMIncidentTypeGroup_dCreatedDate { get; set; }
        public DateTime _btblCMIncidentTypeGroup_dModifiedDate { get; set; }
        public long _btblCMIncidentTypeGroup_iCreatedBranchID { get; set; }
        public long _btblCMIncidentTypeGroup_iModifiedBranchID { get; set; }
        public long _btblCMIncidentTypeGroup_iCreatedAgentID { get; set; }
        public long _btblCMIncidentTypeGroup_iModifiedAgentID { get; set; }
        public long _btblCMIncidentTypeGroup_iChangeSetID { get; set; }
    }
}
