using System.Web.Mvc;

namespace ElriDex.UserModule.Authentication
{
    /// <summary>
    /// Interface AuthorizationProvider
    /// </summary>
    public interface IAuthorization
    {
        /// <summary>
        /// Call when permission check need to be done (SecuredAttribute)
        /// </summary>
        /// <param name="permissionName">Name of the permission.</param>
        /// <returns><c>true</c> if authorized, <c>false</c> otherwise.</returns>
        bool OnAuthorization(string permissionName);

        /// <summary>
        /// Call when an unauthorized request occoured
        /// To handle it asp.net default action, do not do anything in this method; it will automatically get the asp.net default action
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        void HandleUnauthorizedRequest(AuthorizationContext filterContext);

    }
}
