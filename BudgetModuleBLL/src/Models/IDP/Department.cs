/*
 * Holds a department with a code, name, description, responsible person id and parent department
 * id, so departments can point to a parent.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Lordenix.Helpers.Extentions;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class Department : DataAwareObject
    {
        public Department() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Department(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long ResponsiblePersonId { get; set; }
        public long ParentDepartmentId { get; set; }

        /// <summary>
        /// Loads the parent on every read, with no cache, through this object's linked core, even
        /// when ParentDepartmentId is 0. A null from LoadById gives an empty string.
        /// </summary>
        [IgnoreProperty]
        public string ParentDepartmentName { 
            get
            {
                return new Department(this.LinkedLordenixCore).LoadById(ParentDepartmentId)?.Name ?? string.Empty;
            }
        }

    }
}
