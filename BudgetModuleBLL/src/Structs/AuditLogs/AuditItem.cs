/*
 * Records one changed item by name, with its old and new values.
 */
namespace BudgetModule.BLL.Structs.AuditLogs
{
    public struct AuditItem
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
        public string ItemName { get; set; }
    }
}
