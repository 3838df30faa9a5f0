/*
 * A tax rate's ID, code and description; ID is a string here.
 */
namespace BudgetModule.BLL.Models
{
    public class TaxRateModel
    {
        public string ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
