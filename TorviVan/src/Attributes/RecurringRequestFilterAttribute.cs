/*
 * Answers a repeat of the same request by the same user within a set number of seconds with 429
 * Too Many Requests, using the ASP.NET cache to record recent calls.
 */
using TorviVan.Helpers.Extensions;
using System;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Caching;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace TorviVan.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RecurringRequestFilterAttribute : ActionFilterAttribute
    {
        private readonly int timeout;

        public RecurringRequestFilterAttribute(int seconds)
        {
            this.timeout = seconds;
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            var user = (HttpContext.Current.GetLordenixCore()).CurrentUser.ID;
            // The key joins user ID, verb, and path with query, for example
            // 42#POST#/api/orders?page=2, so a different query string counts as a different
            // request.
            var key = string.Format("{0}#{1}#{2}",
                                    user,
                                    actionContext.Request.Method.Method,
                                    actionContext.Request.RequestUri.PathAndQuery
                                    );
            var cache = HttpContext.Current.Cache;

            if (cache[key] != null)
            {
                //Too many requests
                actionContext.Response = new HttpResponseMessage((HttpStatusCode)429);
            }
            else
            {
                // The entry expires at request time plus the timeout with no sliding, and rejected
                // repeats do not refresh it, so a blocked caller waits out only the original
                // window.
                cache.Insert(
                        key,
                        true, //Since only key needed we use 'true' as a placeholder value
                        null,
                        HttpContext.Current.Timestamp.AddSeconds(this.timeout),
                        Cache.NoSlidingExpiration,
                        CacheItemPriority.High,
                        null
                    );
            }
        }
    }
}
