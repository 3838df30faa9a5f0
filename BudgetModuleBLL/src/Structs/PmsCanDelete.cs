/*
 * Reports whether an item can be deleted and whether deletion can be forced.
 */
namespace BudgetModule.BLL.Structs
{
    public struct PmsCanDelete
    {
        public bool CanDelete { get; set; }
        public bool CanForce { get; set; }
    }
}
