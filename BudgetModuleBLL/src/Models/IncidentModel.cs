/*
 * Plain data carrier for an incident: IDs of its customer, contract, agent, workflow and other
 * linked records, with description, due date, reference and comments; no behaviour.
 */
using System;

namespace BudgetModule.BLL.Models
{
    public class IncidentModel
    {
        public long CustomerID { get; set; }
        public long ContractID { get; set; }
        public long ContactPersonID { get; set; }
        public string Description { get; set; }
        public long EscalateGrpID { get; set; }
        public long AssignedAgentID { get; set; }
        public long StockID { get; set; }
        public long TypeID { get; set; }
        public DateTime DueBy { get; set; }
        public long IncidentTypeGroupId { get; set; }
        public long WorkflowID { get; set; }
        public long WorkflowStatusID { get; set; }
        public long SupplierID { get; set; }
        public long JobCostingID { get; set; }
        public long IncidentCatID { get; set; }
        public string Reference { get; set; }
        public long DocumentID { get; set; }
        /// <summary>
        /// Comments is an array that stays null unless set.
        /// </summary>
        public Comment[] Comments { get; set; }

        public class Comment
        {
            public DateTime date { get; set; }
            public string text { get; set; }
            /// <summary>
            /// userId here is an int, while the other user and record IDs in this class are long.
            /// </summary>
            public int userId { get; set; }
        }
    }
}
