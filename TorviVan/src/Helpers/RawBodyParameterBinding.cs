/*
 * A Web API parameter binding that fills one action parameter from the raw request body. JSON
 * bodies go through the standard formatter binding built in the constructor. Other bodies are read
 * as a string or a byte array, to match the parameter type. EmptyTask supplies an
 * already-completed task for GET requests, where nothing is bound.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Metadata;
using System.Web.Http.ModelBinding;

namespace TorviVan.Helpers
{
    public partial class RawBodyParameterBinding : HttpParameterBinding
    {
        private readonly FormatterParameterBinding defaultParameterBinding;

        public RawBodyParameterBinding(HttpParameterDescriptor descriptor) : base(descriptor)
        {
            // Uses the configured formatters and body validator, so JSON bodies bind and validate
            // as the formatter binding would for any body parameter.
            defaultParameterBinding = new FormatterParameterBinding(descriptor,
                descriptor.Configuration.Formatters, descriptor.Configuration.Services.GetBodyModelValidator());
        }

        public override Task ExecuteBindingAsync(ModelMetadataProvider metadataProvider,
            HttpActionContext actionContext, CancellationToken cancellationToken)
        {
            HttpActionBinding actionBinding = actionContext.ActionDescriptor.ActionBinding;
            HttpContent content = actionContext.Request.Content;

            // The type comes from the first parameter bound by this class; the check below then
            // rejects actions with more than one such parameter.
            Type parameterType = actionBinding.ParameterBindings
                .First(paramBinding => paramBinding.GetType() == GetType()).Descriptor.ParameterType;

            if (actionBinding.ParameterBindings.Count(paramBinding => paramBinding.GetType() == GetType()) > 1)
            {
                throw new InvalidOperationException("The [FromRawBody] parameter binding can only be applied to one parameter.");
            }

            // GET requests bind nothing, and the parameter keeps its default.
            if (actionContext.Request.Method == HttpMethod.Get)
            {
                return EmptyTask.Start();
            }

            // Matches only the exact lowercase media type; a missing Content-Type header falls
            // through to the raw reads.
            if (content.Headers.ContentType?.MediaType == "application/json")
            {
                //force use of json .net even if OData media type formatter has been input first through Web API config
                return defaultParameterBinding.ExecuteBindingAsync(metadataProvider, actionContext, cancellationToken);
            }

            if (parameterType == typeof(string))
            {
                return Task.Run(async () =>
                {
                    string stringValue = await content.ReadAsStringAsync();
                    SetValue(actionContext, stringValue);
                });
            }

            if (parameterType == typeof(byte[]))
            {
                return Task.Run(async () =>
                {
                    var byteValue = await content.ReadAsByteArrayAsync();
                    SetValue(actionContext, byteValue);
                });
            }

            // Errors here are thrown directly from the call, not carried in the returned task.
            throw new InvalidOperationException(
                "Only string and byte[] are supported for [NakedBody] parameters when Content-Type does not equal 'application/json'");
        }

        public partial class EmptyTask
        {
            /// <summary>
            /// Returns a task that is already completed, so callers awaiting it continue at once.
            /// </summary>
            public static Task Start()
            {
                var emptyTask = new TaskCompletionSource<AsyncVoid>();
                emptyTask.SetResult(default(AsyncVoid));
                return emptyTask.Task;
            }
        }
    }
}
