/*
 * Web API endpoints for delegations between a delegator user and a delegatee user. Reads load
 * Delegation objects directly. Writes first check that the caller is a party to the delegation or
 * holds a permission, then hand the record and the caller's ID to a DelegationService method. Each
 * service call returns an ActionResult tested as a boolean: success sends Data as JSON with 200,
 * and failure rethrows its Exception. Refused callers get a ValidationException.
 */
namespace BudgetModule.Controllers
{
    #region

    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Cors;

    using ElriDex.Models;
    using ElriDex.Models.Exceptions;
    using Lordenix.DataAwareObject;
    using Lordenix.Helpers.Extentions;

    using TorviVan.Attributes;
    using TorviVan.Controllers;

    using BudgetModule.BLL.Models;
    using BudgetModule.BLL.Services;

    #endregion

    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [RoutePrefix("api/delegation")]
    [ExcludeFromCodeCoverage]
    public class DelegationController : BaseApiController
    {
        #region Crud

        [HttpGet]
        [Authorization("7cb5db19-332c-48a5-8d14-3aef8bafeef7")]
        public HttpResponseMessage Get()
        {
            // Loads every delegation with no filter. This action's permission is the same one the
            // per-user routes below accept for viewing other users' delegations.
            var delegations = new Delegation().GetList<Delegation>();

            var delegationService = new DelegationService();
            // Usernames are filled in on the loaded objects before serialization so the JSON
            // carries them; Get(long) further down skips this step.
            delegationService.LoadUsernames(delegations);

            return JsonResponse(delegations, HttpStatusCode.OK);
        }

        [Authorization("faf8168e-7935-49be-b717-a707a626cfc6")]
        [HttpGet]
        [Route("GetByDelegatorId/{id:long}")]
        public HttpResponseMessage GetByDelegatorID(long id)
        {
            // Callers may always list their own delegations, but another user's id needs the
            // list-all permission. Example: user 5 asking for id 5 passes, while asking for id 7
            // is rejected unless that permission is held.
            if (id != AuthenticatedUser.ID && !AuthenticatedUser.HasPermission(new System.Guid("7cb5db19-332c-48a5-8d14-3aef8bafeef7")))
            {
                throw new ValidationException("Not Authorized");
            }

            // Filters on DelegatorUserID equal to id, giving the delegations this user granted.
            var delegations = new Delegation().GetList<Delegation>(new Dictionary<string, object> { { "DelegatorUserID", id } });

            var service = new DelegationService();
            service.LoadUsernames(delegations);

            return JsonResponse(delegations, HttpStatusCode.OK);
        }

        [Authorization("faf8168e-7935-49be-b717-a707a626cfc6")]
        [HttpGet]
        [Route("GetByDelegateeId/{id:long}")]
        public HttpResponseMessage GetByDelegateeID(long id)
        {
            if (id != AuthenticatedUser.ID && !AuthenticatedUser.HasPermission(new System.Guid("7cb5db19-332c-48a5-8d14-3aef8bafeef7")))
            {
                throw new ValidationException("Not Authorized");
            }

            // Same as above but filtered on DelegateeUserID, giving the delegations this user
            // received.
            var delegations = new Delegation().GetList<Delegation>(new Dictionary<string, object> { { "DelegateeUserID", id } });

            var service = new DelegationService();
            service.LoadUsernames(delegations);

            return JsonResponse(delegations, HttpStatusCode.OK);
        }

        [Authorization("874af09c-4b75-49f8-afe4-204f3757f195")]
        [HttpPut]
        [Route("Activate/{delegationId:long}")]
        public HttpResponseMessage ActivateDelegation(long delegationId)
        {
            var delegation = new Delegation().LoadById(delegationId);

            ActionResult<Delegation> result;

            // Either party to the delegation may activate it; anyone else needs the activate-any
            // permission.
            if (delegation.DelegateeUserId == AuthenticatedUser.ID
                || delegation.DelegatorUserId == AuthenticatedUser.ID
                || AuthenticatedUser.HasPermission(new System.Guid("d78964bd-3191-434a-887a-61b0706d4eba")))
            {
                var service = new DelegationService();
                result = service.Activate(delegation, AuthenticatedUser.ID);
            }
            else
            {
                throw new ValidationException("Not authorized to activate someone elses delegation");
            }

            // ActionResult converts to a boolean for success; on failure the service's own
            // exception is rethrown as is.
            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [Authorization("1385a299-0749-41ea-a64f-dab91ada08a2")]
        [HttpPut]
        [Route("Deactivate/{delegationId:long}")]
        public HttpResponseMessage DeactivateDelegation(long delegationId)
        {
            var delegation = new Delegation().LoadById(delegationId);

            ActionResult<Delegation> result;

            // Mirrors the activate check, with a separate permission for deactivating other users'
            // delegations.
            if (delegation.DelegateeUserId == AuthenticatedUser.ID
                || delegation.DelegatorUserId == AuthenticatedUser.ID
                || AuthenticatedUser.HasPermission(new System.Guid("c5919cf1-ba2d-410a-a735-f71217c41f33")))
            {
                var service = new DelegationService();
                result = service.Deactivate(delegation, AuthenticatedUser.ID);
            }
            else
            {
                throw new ValidationException("Not authorized to deactivate someone elses delegation");
            }

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [HttpPut]
        [Route("ChangeAssignType")]
        public HttpResponseMessage ChangeAssignType(long delegationId, long assignType)
        {
            var delegation = new Delegation().LoadById(delegationId);

            // Written as the negation of the activate check: the call is refused only when the
            // caller is neither party and also lacks the change permission. That is the same
            // permission that lets Save act for other delegators.
            if (delegation.DelegateeUserId != AuthenticatedUser.ID
                && delegation.DelegatorUserId != AuthenticatedUser.ID
                && !AuthenticatedUser.HasPermission(new System.Guid("e0c9bcd5-37aa-47a4-974d-efd7aa7aaaf7")))
            {
                throw new ValidationException("Not authorized to change delegations for somebody else");
            }

            var service = new DelegationService();
            var result = service.ChangeAssignType(delegation, AuthenticatedUser.ID, assignType);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [Authorization("16799791-ae6f-4174-ba1d-7d356aacdf5e")]
        [HttpPost]
        [Route("SaveDelegations")]
        public HttpResponseMessage SaveDelegations([FromBody]Delegation[] delegations)
        {
            ActionResult<Delegation> result;

            // Every entry is checked before any is saved, so one entry naming another delegator,
            // without the permission, rejects the whole batch with nothing written.
            foreach (var d in delegations)
            {
                if (d.DelegatorUserId != AuthenticatedUser.ID && !AuthenticatedUser.HasPermission(new System.Guid("e0c9bcd5-37aa-47a4-974d-efd7aa7aaaf7")))
                {
                    throw new ValidationException("Not authorized to add delegations for somebody else");
                }
            }

            // Saves run one at a time and stop at the first failure. With three entries where the
            // second fails, the first has already been passed to Save and the third is never
            // tried.
            foreach (var de in delegations)
            {
                var service = new DelegationService();
                result = service.Save(de, AuthenticatedUser.ID);

                if (!result)
                {
                    throw result.Exception;
                }
            }

            return EmptyJsonResponse(HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("faf8168e-7935-49be-b717-a707a626cfc6")]
        public HttpResponseMessage Get(long id)
        {
            var delegation = new Delegation().LoadById(id);

            // A single delegation is visible to either party or to holders of the list-all
            // permission.
            if (delegation.DelegateeUserId == AuthenticatedUser.ID
                || delegation.DelegatorUserId == AuthenticatedUser.ID
                || AuthenticatedUser.HasPermission(new System.Guid("7cb5db19-332c-48a5-8d14-3aef8bafeef7")))
            {
                return JsonResponse(delegation, HttpStatusCode.OK);
            }

            throw new ValidationException("Not authorized to view delegations for somebody else");
        }

        [HttpPost]
        [Authorization("16799791-ae6f-4174-ba1d-7d356aacdf5e")]
        public HttpResponseMessage Post([FromBody]Delegation delegation)
        {
            // Post and Put share Save. Put's id is not passed on, so the delegation in the body
            // alone decides what is saved.
            return Save(delegation);
        }

        [HttpPut]
        [Authorization("16799791-ae6f-4174-ba1d-7d356aacdf5e")]
        public HttpResponseMessage Put(long id, [FromBody]Delegation delegation)
        {
            return Save(delegation);
        }

        private HttpResponseMessage Save(Delegation delegation)
        {
            // Only the delegator side is checked: a user may create or update delegations they
            // grant. Acting for another delegator needs the permission also used by
            // ChangeAssignType and SaveDelegations.
            if (delegation.DelegatorUserId != AuthenticatedUser.ID
                && !AuthenticatedUser.HasPermission(new System.Guid("e0c9bcd5-37aa-47a4-974d-efd7aa7aaaf7")))
            {
                throw new ValidationException("Not authorized to add delegations for somebody else");
            }

            var service = new DelegationService();
            var result = service.Save(delegation, AuthenticatedUser.ID);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        [Authorization("1ff935f3-e64e-42bf-9868-c5f75ed080ef")]
        [HttpDelete]
        [Route("Delete/{delegationId:long}")]
        public HttpResponseMessage Delete(long delegationId)
        {
            var delegation = new Delegation().LoadById(delegationId);

            // Either party may delete; otherwise the caller needs the delete permission, as with
            // the other owner checks.
            if (delegation.DelegateeUserId != AuthenticatedUser.ID
                && delegation.DelegatorUserId != AuthenticatedUser.ID
                && !AuthenticatedUser.HasPermission(new System.Guid("e31aa220-d829-417a-9cb6-3c8108c0c4f1")))
            {
                throw new ValidationException("Not authorized to delete delegations for somebody else");
            }

            var service = new DelegationService();
            var result = service.Delete(delegation, AuthenticatedUser.ID);

            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }

            throw result.Exception;
        }

        #endregion
    }
}
