/*
 * Holds a KPA record linked to one department by DepartmentId, which the Range attribute requires
 * to be 1 or more when attribute validation runs. The Department property loads that department on
 * demand through this object's linked core and caches it.
 */
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace BudgetModule.BLL.Models.IDP
{
    [Audit]
    public class Kpa : DataAwareObject
    {
        [JsonIgnore]
        private Department department;

        public Kpa() : base(ModelCoreProviderHelper.CoreFetcher()) { }

        public Kpa(LordenixCore core) : base(core) { }

        [Unique]
        public string Code { get; set; }
        public string Name { get; set; }
        public string Comments { get; set; }
        public string ExternalReference { get; set; }
        [Range(1, long.MaxValue, ErrorMessage = "No department was specified for this KPA")]
        public long DepartmentId { get; set; }
        /// <summary>
        /// Reloads whenever the cache is null or its ID differs from DepartmentId, so setting
        /// DepartmentId directly takes effect on the next read. Assigning null sets DepartmentId to
        /// 0, which then fails the range check.
        /// </summary>
        [IgnoreProperty]
        [JsonIgnore]
        public Department Department
        {
            get
            {
                if (DepartmentId > 0)
                {
                    if (department != null && department.ID == DepartmentId)
                        return department;

                    department = new Department(LinkedLordenixCore);
                    department.Load(DepartmentId);
                    return department;
                }

                return department;
            }
            set
            {
                DepartmentId = value?.ID ?? 0;
                department = value;
            }
        }
    }
}
