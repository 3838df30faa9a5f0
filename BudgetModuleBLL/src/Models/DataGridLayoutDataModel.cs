/*
 * Holds a grid name and its layout data as two plain strings.
 */
using Lordenix.DataAwareObject;

namespace BudgetModule.BLL.Models
{
	public class DataGridLayoutDataModel
	{
		public string GridName { get; set; }
		public string LayoutData { get; set; }
	}
}
