/*
 * Record for one delegator–delegatee pair. The controller uses a fresh instance for the table name
 * and database handle in every query.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace WorkflowManagement.BLL.Models.Deligation
{
    public class DeligateSelection : DataAwareObject
    {
        public DeligateSelection() : this(ModelCoreProviderHelper.CoreFetcher()) { }
        public DeligateSelection(LordenixCore core) : base(core) { }
        /// <summary>
        /// Only DeligatorID and DeligateeID lack IgnoreProperty. The other properties mirror
        /// columns that the controller's joined queries return, such as username and assignment
        /// fields.
        /// </summary>
        [IgnoreProperty]
        public long ID { set; get; }
        public long DeligatorID { set; get; }
        public long DeligateeID { set; get; }

        [IgnoreProperty]
        public string Username { set; get; }
        [IgnoreProperty]
        public long AssignedId { set; get; }
        [IgnoreProperty]
        public string AssignedName { set; get; }
        [IgnoreProperty]
        public int CountAssignment { set; get; }
    }
}
