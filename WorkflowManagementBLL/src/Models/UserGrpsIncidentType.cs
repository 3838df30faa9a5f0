/*
 * Input to AddUserGroups: ID is the incident type, Usergrp the group IDs.
 */
using System.Collections.Generic;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models
{
    public class UserGrpsIncidentType
    {
        public int ID { get; set; }
        public List<int> Usergrp { get; set; }
    }
}
