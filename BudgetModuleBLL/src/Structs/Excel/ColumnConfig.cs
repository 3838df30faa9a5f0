/*
 * Holds the width setting for one Excel column.
 */
namespace BudgetModule.BLL.Structs.Excel
{
    public struct ColumnConfig
    {
        public ColumnConfig(int width)
        {
            Width = width;
        }

        public int Width { get; set; }
    }
}
