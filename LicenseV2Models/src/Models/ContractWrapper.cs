/*
 * Groups a contract with the IDs of its modules.
 */
using System.Collections.Generic;

namespace LicenseV2Models.Models
{
    public class ContractWrapper
    {
        public Contract Contract { get; set; }
        public List<long> ModuleIDs { get; set; }
    }
}
