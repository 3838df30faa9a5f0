/*
 * Builds the OData EDM model and maps it under the odata prefix, with a custom routing convention
 * and a null-value message handler placed in front of controller dispatch, then enables OData
 * query options globally.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNet.OData.Routing;
using Microsoft.AspNet.OData.Routing.Conventions;
using TorviVan.OData;

namespace TorviVan.App_Start
{
    public static class ODataConfig
    {
        public static void Register(HttpConfiguration config)
        {
            var builder = new ODataModelBuilderHelper();
            var conventions = ODataRoutingConventions.CreateDefault();
            // Inserted at index 0 so the SQL-view convention is tried before every default
            // convention.
            conventions.Insert(0, new ODataSqlViewRoutingConvention());
            IODataPathHandler pathHandler = new DefaultODataPathHandler();
            config.MapODataServiceRoute("odata", "odata", builder.GetEdmModel(), pathHandler, routingConventions: conventions,
                defaultHandler: HttpClientFactory.CreatePipeline(
                    innerHandler: new HttpControllerDispatcher(config),
                    handlers: new[] { new ODataNullValueMessageHandler() }));
            config.AddODataQueryFilter();
            // MaxTop(null) leaves $top without an upper bound.
            config.Expand().Filter().Select().OrderBy().MaxTop(null).Count();
        }
    }
}
