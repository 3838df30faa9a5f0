/*
 * Turns exceptions thrown by controller actions into JSON error collections with a matching status
 * code, after logging each one. Checks run in order: a ValidationException keeps its own errors
 * with 400, and a TorviVanNotFoundException becomes 404. The three argument exception types become
 * 400 warnings, and anything else becomes a generic 500 message.
 */
using ElriDex.Enums;
using ElriDex.Models;
using ElriDex.Models.Exceptions;
using TorviVan.Controllers;
using TorviVan.Models.Exceptions;
using System;
using System.Linq;
using System.Net;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace TorviVan.Attributes
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Class)]
    public class ApiExceptionHandlerAttribute : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            var historicExceptionTypes = new[]
            {
                typeof(ArgumentException),
                typeof(ArgumentNullException),
                typeof(ArgumentOutOfRangeException)
            };

            var exception = actionExecutedContext.Exception;
            WebApiCore.LogException(exception);

            // When the controller is not a BaseApiController, every branch leaves Response null,
            // so Web API's default exception handling proceeds.
            var controller = actionExecutedContext.ActionContext.ControllerContext.Controller as BaseApiController;

            var validationException = exception as ValidationException;

            if (validationException != null)
            {
                actionExecutedContext.Response = controller?.JsonResponse(validationException.ErrorCollection, HttpStatusCode.BadRequest);
                return;
            }

            ErrorCollection errors = new ErrorCollection();
            if (exception is TorviVanNotFoundException)
            {
                errors.Add(new ErrorMessage()
                {
                    Severity = Severity.ERROR,
                    Message = exception.Message,
                });
                actionExecutedContext.Response = controller?.JsonResponse(errors, HttpStatusCode.NotFound);
                return;
            }

            // Compares exact runtime types rather than using is, so ArgumentNullException and
            // ArgumentOutOfRangeException must be listed beside ArgumentException, and any other
            // subclass falls to the 500 branch.
            if (historicExceptionTypes.Any(he => exception.GetType() == he))
            {
                errors.Add(new ErrorMessage()
                {
                    Severity = Severity.WARNING,
                    Message = exception.Message,
                });
                actionExecutedContext.Response = controller?.JsonResponse(errors, HttpStatusCode.BadRequest);
                return;
            }

            // The exception's own message is not returned here; the client sees only this fixed
            // text, while the details go to the log.
            errors.Add(new ErrorMessage()
            {
                Severity = Severity.WARNING,
                Message = "An error has occured on the server, please contact an administrator."
            });
            
            actionExecutedContext.Response = controller?.JsonResponse(errors, HttpStatusCode.InternalServerError);
        }
    }
}
