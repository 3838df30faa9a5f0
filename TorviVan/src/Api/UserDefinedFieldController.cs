/*
 * Routes user-defined field requests to UserDefinedFieldService, which is built per action from
 * the controller's Core, and returns each result as JSON. Two POST actions differ by route: the
 * unrouted one saves a whole IUserDefinedFieldModel through SaveUdfs, while Create adds a single
 * field. Reads cover all fields, all tables, the fields of one table, one field by id and stored
 * values for chosen columns of one row.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Lordenix.Udfs;
using TorviVan.Attributes;
using TorviVan.Controllers;
using TorviVan.Structs;

namespace TorviVan.Api
{
    [RoutePrefix("api/userdefinedfield")]
    [EnableCors("*", "*", "*")]
    public class UserDefinedFieldController : BaseApiController
    {
        [HttpPost]
        [Authorization]
        public HttpResponseMessage Post(IUserDefinedFieldModel udf)
        {
            var response = new UserDefinedFieldService(Core).SaveUdfs(udf);
            return JsonResponse(response);
        }
        
        [HttpGet]
        [Route("GetAllTables")]
        [Authorization]
        public HttpResponseMessage Get()
        {
            var response = new UserDefinedFieldService(Core).GetAllTables();
            return JsonResponse(response);
        }

        [HttpPost]
        [Route("Create")]
        [Authorization]
        public HttpResponseMessage Post(UserDefinedField udf)
        {
            var response = new UserDefinedFieldService(Core).CreateUdf(udf);
            return JsonResponse(response);
        }

        [HttpPut]
        [Authorization]
        public HttpResponseMessage Put(long id, [FromRawBody] UserDefinedField udf)
        {
            // The id comes from the route and the field data from the body, and both go to Update
            // as given.
            var response = new UserDefinedFieldService(Core).Update(id, udf);
            return JsonResponse(response);
        }

        [HttpGet]
        [Route("GetByTableName")]
        [Authorization]
        public HttpResponseMessage Get(string tableName)
        {
            var response = new UserDefinedFieldService(Core).GetUdfsForTable(tableName);
            return JsonResponse(response);
        }

        [HttpPost]
        [Route("GetUdfValues")]
        [Authorization]
        public HttpResponseMessage GetUdfValues(UdfFormModel udfFormModel)
        {
            // Uses POST with a UdfFormModel body carrying the row Id, the table name and the
            // column names, which are passed on unchanged.
            var response = new UserDefinedFieldService(Core).GetUdfValues(udfFormModel.Id, udfFormModel.TableName, udfFormModel.ColumnNames);
            return JsonResponse(response);
        }
        
        [HttpGet]
        [Authorization]
        public HttpResponseMessage Get(long id)
        {
            var response = new UserDefinedFieldService(Core).GetById(id);
            return JsonResponse(response);
        }

        [HttpDelete]
        [Authorization]
        public HttpResponseMessage Delete(long id)
        {
            // The service call's outcome is not inspected, and success is an empty JSON response.
            new UserDefinedFieldService(Core).Delete(id);
            return EmptyJsonResponse();
        }

        [HttpGet]
        [Route("GetAll")]
        [Authorization]
        public HttpResponseMessage GetAll()
        {
            var response = new UserDefinedFieldService(Core).GetAllUdfs();
            return JsonResponse(response);
        }
    }
}
