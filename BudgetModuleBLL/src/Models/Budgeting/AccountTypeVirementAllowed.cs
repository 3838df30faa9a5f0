/*
 * Stores, for one account type identifier, a required flag on whether virements are allowed,
 * persisted through the DataAwareObject base. The parameterless constructor takes its core from
 * ModelCoreProviderHelper.CoreFetcher, and the other uses the core passed in.
 */
using System.ComponentModel.DataAnnotations;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace BudgetModule.BLL.Models.Budgeting
{
    public class AccountTypeVirementAllowed : DataAwareObject
    {
        public AccountTypeVirementAllowed() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }

        public AccountTypeVirementAllowed(LordenixCore core) : base(core)
        {
        }

        [Required]
        public long AccountType { get; set; }
        
        [IgnoreProperty]
        public string AccountTypeName { get; set; }
        
        /// <summary>
        /// A new instance starts with the flag true, so virements are allowed unless it is cleared.
        /// </summary>
        [Required]
        public bool VirementsAllowed { get; set; } = true;
    }
}
