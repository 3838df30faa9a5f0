/*
 * Handles PMS period templates with hand-written actions on BaseApiController instead of the
 * generic base class. Single-record reads and writes call methods on the PmsPeriodTemplate model
 * itself, checking for a missing body and for validation errors before Post or Put. The bulk save,
 * the delete check and the template read go through a new PmsPeriodService built with Core. One
 * permission GUID decides in Delete, SaveTemplate and CanDelete how delete checks apply. In
 * Delete, holders of that permission skip the model's CanDelete; in the other two, whether the
 * user holds it is passed to the service as a flag.
 */
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using Lordenix.Helpers.Extentions;
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Exceptions;
using BudgetModule.BLL.Models.PMS;
using BudgetModule.BLL.Services.PMS;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers.Pms
{
    [EnableCors("*", "*", "*")]
    [ExcludeFromCodeCoverage]
    [RoutePrefix("api/PmsPeriodTemplate")]
    public class PmsPeriodTemplateController : BaseApiController
    {
        
        [HttpGet]
        [Authorization("53391d7b-9381-4928-98b6-ee82106441ad")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage Get()
        {
			// The list read calls Get on a new, empty model with no arguments.
			IEnumerable<PmsPeriodTemplate> pmsPeriodTemplate = new PmsPeriodTemplate().Get();
            return JsonResponse(pmsPeriodTemplate, HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("9f3f9e1a-bd88-48ac-bc0e-0b0adec3959c")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage Get(long id)
        {
            PmsPeriodTemplate pmsPeriodTemplate = new PmsPeriodTemplate().Get(id);

            return JsonResponse(pmsPeriodTemplate, HttpStatusCode.OK);
        }

        [HttpPost]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage Post(PmsPeriodTemplate pmsPeriodTemplate)
        {
            // A null body is reported as a not-found exception that carries a message rather than
            // an id.
            if (pmsPeriodTemplate == null)
            {
                throw new BudgetModuleNotFoundException("pmsPeriodTemplate", "No template was found in the body of the request");
            }

            // Validation runs before Post, so this method never writes a template that has errors.
            // The same instance is returned afterwards.
            ErrorCollection errors = pmsPeriodTemplate.GetValidationErrors();

            if (errors.HasErrors())
            {
                throw new ValidationException(errors);
            }

            pmsPeriodTemplate.Post();

            return JsonResponse(pmsPeriodTemplate, HttpStatusCode.OK);
        }

        [HttpPut]
        [Authorization("c886d9ed-8235-46d0-9372-3b29caa06c74")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage Put(long id, [FromBody]PmsPeriodTemplate pmsPeriodTemplate)
        {
            if (pmsPeriodTemplate == null)
            {
                // Here the not-found exception carries the route id instead of a message.
                throw new BudgetModuleNotFoundException("pmsPeriodTemplate", id);
            }

            ErrorCollection errors = pmsPeriodTemplate.GetValidationErrors();

            if (errors.HasErrors())
            {
                throw new ValidationException(errors);
            }
            // The model's Put receives both the route id and the template from the body.
            pmsPeriodTemplate.Put(id, pmsPeriodTemplate);

            return JsonResponse(pmsPeriodTemplate, HttpStatusCode.OK);
        }

        [HttpDelete]
        [Authorization("7ff0a61d-565e-4e11-9382-e8a367ab5046")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage Delete(long id)
        {
            // The template is loaded first, so an unknown id fails as not found before any
            // permission or delete check runs.
            var pmsPeriodTemplate = new PmsPeriodTemplate().LoadById(id);
            if (pmsPeriodTemplate == null)
            {
                throw new BudgetModuleNotFoundException("pmsPeriodTemplate", id);
            }
            // Only users without this permission must pass the model's CanDelete checks. Users who
            // hold it go straight to Delete.
            if (!AuthenticatedUser.HasPermission(Guid.Parse("44bf1e6b-726a-4bdb-9cea-1cea48c2bebe")))
            {
                ErrorCollection errors = pmsPeriodTemplate.CanDelete();
                if (errors.HasErrors())
                {
                    throw new ValidationException(errors);
                }
            }

            pmsPeriodTemplate.Delete();

            return EmptyJsonResponse(HttpStatusCode.OK);
        }

        [HttpPut]
        [Authorization("c39196ea-a9ef-4994-aa29-14639228dacd")]
        [Route("SaveTemplate")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage SaveTemplate([FromBody]PmsPeriodTemplate[] periods)
        {


            // The permission check is evaluated here and passed to the service as a bool, so the
            // service applies whatever difference that flag makes when saving the periods.
            new PmsPeriodService(Core).SaveTemplate(periods, AuthenticatedUser.HasPermission(Guid.Parse("44bf1e6b-726a-4bdb-9cea-1cea48c2bebe")));

            return EmptyJsonResponse(HttpStatusCode.OK);
        }

        [HttpGet]
        [Authorization("7ff0a61d-565e-4e11-9382-e8a367ab5046")]
        [Route("CanDelete")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage CanDelete(long id)
        {
            // Uses the same permission flag as Delete. A result that tests true returns its Data;
            // otherwise the service's exception is rethrown.
            var result = new PmsPeriodService(Core).CheckCanDelete(id, AuthenticatedUser.HasPermission(Guid.Parse("44bf1e6b-726a-4bdb-9cea-1cea48c2bebe")));
            
            if (result)
            {
                return JsonResponse(result.Data, HttpStatusCode.OK);
            }
            throw result.Exception;
        }

        [HttpGet]
        [Authorization("e51acb6d-a8fd-4c29-9961-7855988ed605")]
        [Route("GetTemplate")]
        [ModuleLicense("PMS")]
        public HttpResponseMessage GetTemplate()
        {
            // The service's return value is sent directly with 200.
            var result = new PmsPeriodService(Core).GetTemplate();
            return JsonResponse(result, HttpStatusCode.OK);
        }
    }
}
