/*
 * Routes OData requests for runtime-compiled view entity sets to the ODataView controller. A
 * request is claimed only when its first path segment is an entity set and the path's element type
 * is an entity in the DbViews namespace. Otherwise it returns null so other conventions choose;
 * action selection is always left to them.
 */
using System;
using System.Net.Http;
using System.Linq;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Routing;
using Microsoft.AspNet.OData.Routing.Conventions;
using System.Web.Http.Controllers;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using ODataPath = Microsoft.AspNet.OData.Routing.ODataPath;

namespace TorviVan.OData
{
    public class ODataSqlViewRoutingConvention : IODataRoutingConvention
    {
        public string SelectAction(ODataPath odataPath, HttpControllerContext controllerContext, ILookup<string, HttpActionDescriptor> actionMap)
        {
            return null;
        }

        public string SelectController(ODataPath odataPath, HttpRequestMessage request)
        {
            var firstSegment = odataPath.Segments.FirstOrDefault();
            if (firstSegment is EntitySetSegment)
            {
                if (CanHandle(odataPath?.EdmType))
                {
                    return "ODataView";
                }
            }

            return null;
        }

        protected virtual bool CanHandle(IEdmType edmType)
        {
            if (edmType == null)
            {
                return false;
            }

            // AsElementType unwraps a collection type, so an entity set path is judged by its
            // entity type.
            var element = edmType.AsElementType();

            if (element.TypeKind != EdmTypeKind.Entity)
            {
                return false;
            }

            var type = element as IEdmEntityType;
            return type.Namespace.Equals(ODataModelBuilderHelper.VIEW_NAMESPACE);
        }
    }
}
