/*
 * A plain data holder that pairs a source and a target SCOA identifier with their versions and a
 * mapping type; it derives from no base class.
 */
using System;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class ScoaMapping
    {
        public Guid SCOAID_From { get; set; }
        public Guid SCOAID_To { get; set; }
        public string MappingType { get; set; }
        public string FromVersion { get; set; }
        public string ToVersion { get; set; }
        
    }
}
