/*
 * Runs a database backup through BackupService and answers with an empty JSON body and status 200.
 * Any exception from the backup is rethrown as a ValidationException that carries only the
 * original message.
 */
namespace BudgetModule.Controllers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Cors;

    using TorviVan.Attributes;
    using TorviVan.Controllers;

    using BudgetModule.BLL.Services;

    [ExcludeFromCodeCoverage]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [RoutePrefix("api/Backup")]
    public class BackupController : BaseApiController
    {
        [Authorization("f74e5895-4a12-4879-a114-8f1095d9bc0d")]
        [HttpGet]
        [Route("BackupDatabase")]
        public HttpResponseMessage BackupDatabase()
        {
            try
            {
                BackupService.Backup();
                return EmptyJsonResponse(HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                // Only the message is passed on; the original exception's type and stack trace are
                // not kept.
                throw new ElriDex.Models.Exceptions.ValidationException(e.Message);
            }
        }
    }
}
