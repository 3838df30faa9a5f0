using System;
using System.Configuration;
using System.Text;
using System.Web.Mvc;

namespace TorviVan.Attributes
{
    /// <summary>
    /// Guards an MVC action with HTTP basic authentication against the user name and password of
    /// two named appSettings; an absent setting matches no credentials. Without matching credentials
    /// the action does not run and the answer is 401 with a Basic challenge, so the browser asks for
    /// them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class BasicAuthenticationAttribute : ActionFilterAttribute
    {
        public string Username { get; private set; }
        public string Password { get; private set; }

        public BasicAuthenticationAttribute(string usernameSetting, string passwordSetting)
        {
            Username = ConfigurationManager.AppSettings.Get(usernameSetting);
            Password = ConfigurationManager.AppSettings.Get(passwordSetting);
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var credentials = GetCredentials(filterContext.HttpContext.Request.Headers["Authorization"]);
            if (credentials != null && credentials[0] == Username && credentials[1] == Password)
            {
                base.OnActionExecuting(filterContext);
                return;
            }

            filterContext.HttpContext.Response.AddHeader("WWW-Authenticate", "Basic realm=\"" + filterContext.HttpContext.Request.Url.Host + "\"");
            filterContext.Result = new HttpUnauthorizedResult();
        }

        /// <summary>
        /// Returns user name and password from a "Basic base64(user:password)" header, or null when
        /// the header is missing or not in that form.
        /// </summary>
        private static string[] GetCredentials(string authorization)
        {
            if (string.IsNullOrEmpty(authorization) || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            try
            {
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
                return credentials.Length == 2 ? credentials : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
