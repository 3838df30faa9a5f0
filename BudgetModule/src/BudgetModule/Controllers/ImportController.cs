/*
 * Handles spreadsheet imports and their batches over HTTP. Upload actions take only the first
 * posted file and pass its stream, name and an ImportType to the single ImportService that the
 * constructor creates for each controller instance; NT submission uploads also need an integer
 * scoaVersion header. Batch actions build a new ImportBatchService on Core for each call to list
 * batches and their lines, or to close, push or check a batch. NT submission actions use
 * NTSubmissionImportHandler in the same way. Download actions stream back either a batch's result
 * file or a named template as an attachment.
 */
using TorviVan.Attributes;
using TorviVan.Controllers;
using BudgetModule.BLL.Enums;
using BudgetModule.BLL.Models.Import;
using BudgetModule.BLL.Services.Import;
using BudgetModule.BLL.Services.Import.Handler;
using BudgetModuleModels.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BudgetModule.Controllers
{
    [RoutePrefix("api/import")]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [ExcludeFromCodeCoverage]
    public class ImportController :
        ExtendedBaseApiController<ImportBatchService, ImportBatch>
    {
        private readonly ImportService importService;

        /// <summary>
        /// The base controller reads these keys for its get, get-by-id, post, put and delete
        /// actions. All five return the same value, which the batch and SDBIP actions below also
        /// use.
        /// </summary>
        public override string GetAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string GetIdAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string PostAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string PutAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        public override string DeleteAuthorizationKey
        {
            get { return "609f8bbd-1c0c-44eb-b11d-dba214b905ed"; }
        }

        /// <summary>
        /// Each name is passed to ImportService.GetFile and also sent back as the download file
        /// name, so the stored template and the name the browser saves it under stay the same.
        /// </summary>
        private readonly string ActualTemplateFileName = "Actual_import_template.xlsx";
        private readonly string AccountTemplateFileName = "Account_import_template.xlsx";
        private readonly string BudgetTemplateFileName = "Budget_import_template.xlsx";


        public ImportController()
        {
            this.importService = new ImportService();
        }


        [HttpGet]
        [Route("Batch")]
        [Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage GetBatches()
        {
            return JsonResponse(new ImportBatchService(Core).Get(), HttpStatusCode.OK, HttpStatusCode.BadRequest);
        }

        [HttpGet]
        [Route("BatchLines/{batchId}")]
        [Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage GetBatchLines(long batchId)
        {
            return JsonResponse(new ImportBatchService(Core).GetBatchLines(batchId), HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("Batch/close/{batchId}")]
        [Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public async Task<HttpResponseMessage> CloseBatch(long batchId)
        {
            // CloseBatch is awaited, so the response is sent only after it finishes; a new
            // HttpResponseMessage defaults to status 200 with no content.
            await new ImportBatchService(Core).CloseBatch(batchId);

            return new HttpResponseMessage();
        }

        [HttpGet]
        [Route("Batch/push/{batchId}/{overwrite}")]
        [Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage PushBatch(long batchId, bool overwrite)
        {
            // overwrite is bound from the route as a bool and passed through unchanged; the caller
            // gets an empty 200 response.
            new ImportBatchService(Core).PushBatch(batchId, overwrite);

            return new HttpResponseMessage();
        }

        /// <summary>
        /// This action shares the name PushBatch with the one above but only calls
        /// HasAlreadyExists; its distinct route is what separates the two.
        /// </summary>
        [HttpGet]
        [Route("Batch/AlreadyExists/{batchId}")]
        [Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage PushBatch(long batchId)
        {
            var result = new ImportBatchService(Core).HasAlreadyExists(batchId);

            return JsonResponse(result, HttpStatusCode.OK ,HttpStatusCode.BadRequest);
        }
        [HttpPost]
        [Route("SDBIP")]
        [Authorization("609f8bbd-1c0c-44eb-b11d-dba214b905ed")]
        public HttpResponseMessage SDBIP()
        {
            // Only files[0] is imported, and any further files in the same request are ignored. A
            // request with no files gets 400 with a plain message.
            var files = HttpContext.Current.Request.Files;
            if (files.Count <= 0)
            {
                return JsonResponse("No files found", HttpStatusCode.BadRequest);
            }

            var result = importService.ImportFile(files[0].InputStream, files[0].FileName, ImportType.SDBIP);

            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpPost]
        [Route("Budget")]
        [Authorization("225447cc-8fb8-4907-9ba0-a669733eeae9")]
        public HttpResponseMessage Budget()
        {
            // Follows the same flow as SDBIP but uses ImportType.Budget and its own authorization
            // key.
            var files = HttpContext.Current.Request.Files;
            if (files.Count <= 0)
            {
                return JsonResponse("No files found", HttpStatusCode.BadRequest);
            }

            var result = importService.ImportFile(files[0].InputStream, files[0].FileName, ImportType.Budget);

            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpPost]
        [Route("Actual")]
        [Authorization("24acad94-225e-4fbd-ad4f-444072b568dd")]
        public HttpResponseMessage Actual()
        {
            var files = HttpContext.Current.Request.Files;
            if (files.Count <= 0)
            {
                return JsonResponse("No files found", HttpStatusCode.BadRequest);
            }

            var result = importService.ImportFile(files[0].InputStream, files[0].FileName, ImportType.Actual);

            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpPost]
        [Route("NTSubmission")]
        [Authorization("24acad94-225e-4fbd-ad4f-444072b568dd")]
        public HttpResponseMessage NTSubmission()
        {
            var files = HttpContext.Current.Request.Files;
            if (files.Count <= 0)
            {
                return JsonResponse("No files found", HttpStatusCode.BadRequest);
            }

            // The scoaVersion header must parse as an int. A missing header gives null, which
            // TryParse rejects, so the request ends with 400 before any import starts.
            int scoaVersion;
            bool IsValid = int.TryParse(HttpContext.Current.Request.Headers.Get("scoaVersion"), out scoaVersion);
            if (!IsValid)
                return JsonResponse("No valid scoa version given", HttpStatusCode.BadRequest);

            // This is the only upload that passes the extra scoaVersion argument to ImportFile.
            var result = importService.ImportFile(files[0].InputStream, files[0].FileName, ImportType.NTSubmission,scoaVersion);

            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("ResultFile/{batchId}")]
        [Authorization]
        public HttpResponseMessage GetResultFile(long batchId)
        {
            var file = importService.GetResultFile(batchId);

            var result = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StreamContent(file.File)
            };
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            // Drops the last five characters of the stored name, which assumes an extension such
            // as .xlsx, then appends the local time as a file time (100-nanosecond intervals since
            // 1601). For example, Report.xlsx becomes Report_ followed by that number and .xlsx. A
            // name shorter than five characters makes Substring throw.
            result.Content.Headers.ContentDisposition.FileName = String.Format("{0}_{1}.xlsx", file.FileName.Substring(0, file.FileName.Length -5), DateTime.Now.ToFileTime());
            // Browsers hide Content-Disposition from cross-origin scripts unless it is listed in
            // this header, so the front end could not read the generated file name without it.
            result.Content.Headers.Add("Access-Control-Expose-Headers", "Content-Disposition");
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

            return result;
        }

        [HttpGet]
        [Route("Actualstemplate")]
        public HttpResponseMessage GetActualsTemplate()
        {
            var file = importService.GetFile(ActualTemplateFileName);
            var result = new HttpResponseMessage(HttpStatusCode.OK);
            // StreamContent takes over the stream returned by GetFile and disposes it when the
            // response is disposed.
            result.Content = new StreamContent(file);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = ActualTemplateFileName;
            // Templates are sent with the spreadsheet MIME type, while result files above use
            // application/octet-stream.
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");

            return result;
        }

        [HttpGet]
        [Route("AccountsTemplate")]
        public HttpResponseMessage GetAccountsTemplate()
        {
            var file = importService.GetFile(AccountTemplateFileName);
            var result = new HttpResponseMessage(HttpStatusCode.OK);
            result.Content = new StreamContent(file);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = AccountTemplateFileName;
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");

            return result;
        }

        [HttpGet]
        [Route("BudgetsTemplate")]
        public HttpResponseMessage GetBudgetsTemplate()
        {
            var file = importService.GetFile(BudgetTemplateFileName);
            var result = new HttpResponseMessage(HttpStatusCode.OK);
            result.Content = new StreamContent(file);
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            result.Content.Headers.ContentDisposition.FileName = BudgetTemplateFileName;
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");

            return result;
        }

        [HttpPost]
        [Route("updatentsubmission")]
        [Authorization("24acad94-225e-4fbd-ad4f-444072b568dd")]
        public HttpResponseMessage NTSubmission(Dictionary<long,decimal> values)
        {
            // The JSON body binds to a map from long keys to decimal amounts; UpdateLines applies
            // them and its result is returned with 200.
            var result =new NTSubmissionImportHandler(Core).UpdateLines(values);

            return JsonResponse(result, HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("getntdetaillines/{batchId}/{lineId}")]
        [Authorization("24acad94-225e-4fbd-ad4f-444072b568dd")]
        public HttpResponseMessage NTSubmission(long batchId, long  lineId)
        {
            NTSubmissionImportHandler handler = new NTSubmissionImportHandler(Core);

            // The route gives batchId before lineId, but GetDetails receives lineId first.
            return JsonResponse(handler.GetDetails(lineId, batchId), HttpStatusCode.OK);
        }

        [HttpGet]
        [Route("ntsubmissionvalid/{batchId}")]
        [Authorization("24acad94-225e-4fbd-ad4f-444072b568dd")]
        public HttpResponseMessage NTSubmissionValid(long batchId)
        {
            NTSubmissionImportHandler handler = new NTSubmissionImportHandler(Core);
            // Returns the handler's IsValid answer for the batch as JSON with status 200, whatever
            // that answer is.
            return JsonResponse(handler.IsValid(batchId), HttpStatusCode.OK);
        }
        
    }
}
