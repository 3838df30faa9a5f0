// Stand-in for System.Web.Http.Cors (Microsoft.AspNet.WebApi.Cors, not served): config.EnableCors(policy),
// as WebApiConfig calls it.
namespace System.Web.Http.Cors
{
    public static class CorsHttpConfigurationExtensions
    {
        /// <summary>Answers CORS requests to this configuration with the given policy, unless an
        /// [EnableCors] on the action or controller names another.</summary>
        public static void EnableCors(this HttpConfiguration httpConfiguration, EnableCorsAttribute defaultPolicy)
        {
            httpConfiguration.MessageHandlers.Add(new CorsHandler(defaultPolicy));
        }
    }
}
