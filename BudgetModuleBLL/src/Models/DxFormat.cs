/*
 * A format type and precision, carried by DxDatagridColumn.Format; data only.
 */
namespace BudgetModule.BLL.Models
{
    public class DxFormat
    {
        public string Type { get; set; }
        public int Precision { get; set; }
    }
}
