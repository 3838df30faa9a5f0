/*
 * Binds ExtendedBaseApiController to AccountTypeVirementAllowedService and
 * AccountTypeVirementAllowed and adds no actions, only authorization keys. List and by-id reads
 * get different keys, post and put share one, and delete has its own.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Models.Budgeting;
using BudgetModule.BLL.Services.Budgeting;
using System.Diagnostics.CodeAnalysis;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Budgeting
{
    [RoutePrefix("api/AccountTypeVirementAllowed")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class AccountTypeVirementAllowedController : ExtendedBaseApiController<AccountTypeVirementAllowedService, AccountTypeVirementAllowed>
    {
        public override string GetAuthorizationKey
        {
            get { return "efbc3035-b314-4477-891e-459340bbfb90"; }
        }

        public override string GetIdAuthorizationKey
        {
            get { return "b6abf403-2fd7-4079-a1d4-ff50fe14cb24"; }
        }

        /// <summary>
        /// Create and update share this key, so a caller permitted for one is permitted for the
        /// other.
        /// </summary>
        public override string PostAuthorizationKey
        {
            get { return "cebcde88-3ab2-4e4b-98ad-7edbd833cd47"; }
        }

        public override string PutAuthorizationKey
        {
            get { return "cebcde88-3ab2-4e4b-98ad-7edbd833cd47"; }
        }

        public override string DeleteAuthorizationKey
        {
            get { return "0a0347bd-4368-4ab7-ab99-3a883b51cff7"; }
        }
    }
}
