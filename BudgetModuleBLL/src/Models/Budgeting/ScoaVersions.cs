/*
 * Holds one ScoaVersions record: a name, an internal version number and a table name.
 */
using Lordenix;
using Lordenix.DataAwareObject;

namespace BudgetModule.BLL.Models.Budgeting
{
    [Audit]
    public class ScoaVersions : DataAwareObject
    {
        public ScoaVersions(LordenixCore core) : base(core) { }

        public string Name { get; set; }
        public int InternalVersion { get; set; }
        public string ScoaTableName { get; set; }
    }
}
