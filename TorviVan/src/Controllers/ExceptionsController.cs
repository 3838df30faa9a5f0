/*
 * Passes the current request to a handler from StackExchange.Exceptional's HandlerFactory, which
 * writes the response itself.
 */
using TorviVan.Attributes;
using StackExchange.Exceptional;
using System.Web.Mvc;

namespace TorviVan.Controllers
{
    public class ExceptionsController : Controller
    {
        [BasicAuthentication("ExceptionsUsername", "ExceptionsPassword")]
        public ActionResult Index()
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            var factory = new HandlerFactory();
            var handler = factory.GetHandler(context,
                this.Request.RequestType,
                this.Request.Url.ToString(),
                this.Request.PathInfo);
            handler.ProcessRequest(context);
            // Returning null gives MVC an empty result, so nothing is added after the handler's
            // output.
            return null;
        }
    }
}
