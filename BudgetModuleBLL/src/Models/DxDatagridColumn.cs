/*
 * Describes one grid column's bound field, caption, type, width, position and number format; it
 * holds values only, with no behaviour.
 */
namespace BudgetModule.BLL.Models
{
    public class DxDatagridColumn
    {
        public string DataField { get; set; }

        public string Caption { get; set; }

        public bool AllowReordering { get; set; }

        public string DataType { get; set; }

        public int Width { get; set; }

        public int VisibleIndex { get; set; }

        public DxFormat Format { get; set; }

        public object Data { get; set; }
    }
}
