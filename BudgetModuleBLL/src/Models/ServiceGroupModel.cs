/*
 * A service group's numeric ID, code and description; data only.
 */
namespace BudgetModule.BLL.Models
{
    public class ServiceGroupModel
    {
        public int ID { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
    }
}
