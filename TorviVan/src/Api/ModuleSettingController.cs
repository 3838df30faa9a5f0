/*
 * Reads, writes and deletes per-module settings by handing each HTTP verb to a new
 * ModuleSettingService, and every action carries the Authorization attribute. POST and PUT do
 * identical work: each passes the body's Module, Name and Value to SetModuleSetting, so either
 * verb stores a value. Get is keyed by module and setting name from the route, while Delete is
 * keyed by a numeric id.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using ElriDex.Enums;
using ElriDex.MEF;
using ElriDex.MEF.Models;
using ElriDex.Services;
using TorviVan.Attributes;
using TorviVan.Controllers;
using TorviVan.Models.Exceptions;

namespace TorviVan.Api
{
    [EnableCors("*", "*", "*")]
    [RoutePrefix("api/ModuleSetting")]
    public class ModuleSettingController : BaseApiController
    {
        [HttpGet]
        [Route("{module}/{settingName}")]
        [ResponseType(typeof(String))]
        [Authorization]
        public HttpResponseMessage Get(Module module, string settingName)
        {
            var moduleSetting = new ModuleSettingService().GetModuleSetting(module, settingName);
            return JsonResponse(moduleSetting);
        }

        [HttpPost]
        [Authorization]
        public HttpResponseMessage Post(ModuleSetting moduleSetting)
        {
            ModuleSettingService service = new ModuleSettingService();
            service.SetModuleSetting(moduleSetting.Module, moduleSetting.Name, moduleSetting.Value);
            return EmptyJsonResponse();
        }

        [HttpPut]
        [Authorization]
        public HttpResponseMessage Put(ModuleSetting moduleSetting)
        {
            ModuleSettingService service = new ModuleSettingService();
            service.SetModuleSetting(moduleSetting.Module, moduleSetting.Name, moduleSetting.Value);
            return EmptyJsonResponse();
        }

        [HttpDelete]
        [Authorization]
        public HttpResponseMessage Delete(long id)
        {
            // Ids of zero or below are rejected as not found before the service is called.
            if (id <= 0) throw new TorviVanNotFoundException("ModuleSetting", id);

            new ModuleSettingService().DeleteModuleSetting(id);
            return EmptyJsonResponse();
        }
    }
}
