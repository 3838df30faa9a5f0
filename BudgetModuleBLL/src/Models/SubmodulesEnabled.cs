/*
 * One flag per optional submodule, showing which are switched on; data only.
 */
namespace BudgetModule.BLL.Models
{
    public class SubmodulesEnabled
    {
        public bool PMS { get; set; }

        public bool ContractRetention { get; set; }

        public bool Arrears { get; set; }

        public bool AssetVerification { get; set; }
    }
}
