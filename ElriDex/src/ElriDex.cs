using Lordenix;
using ElriDex.CategoryModule.Services;
using ElriDex.Enums;
using ElriDex.LicensingModule;
using ElriDex.Services;
using ElriDex.UserModule.Authentication;
using ElriDex.UserModule.Models;
using ElriDex.UserModule.Services;
using Lordenix.Data.Databases;
using Lordenix.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Dynamic;
using System.Web;
using System.Web.Http.Controllers;
using Lordenix.DataAwareObject;

namespace ElriDex
{
    public class MefExports
    {
        private static MefExports instance;
        [Import(typeof(LordenixCore))]
        public LordenixCore LordenixCore;
        [Import(typeof(IPersonalMessageService), AllowDefault = true)]
        public IPersonalMessageService PersonalMessageService;
        [Import(typeof(IUserView), AllowDefault = true)]
        public IUserView UserView;
        [ImportMany(typeof(IAuthorization))]
        public List<IAuthorization> Authorization;

        [Import(typeof(IGroupService), AllowDefault = true)]
        public IGroupService GroupService;
        [ImportMany(typeof(IAuthenticator))]
        public IEnumerable<IAuthenticator> Authenticator;
        [Import(typeof(IUserService), AllowDefault = true)]
        public IUserService UserService;

        [Import(typeof(ICategoryService), AllowDefault = true)]
        public ICategoryService CategoryService;
        [Import(typeof(ITagService), AllowDefault = true)]
        public ITagService TagService;
        [ImportMany(typeof(IUserButton))]
        public List<IUserButton> UserButtons = new List<IUserButton>();
        [Import(typeof(ILicenseAction), AllowDefault = true)]
        public ILicenseAction LicenseAction;

        public static MefExports GetInstance()
        {
            return instance ?? (instance = new MefExports());
        }

        private MefExports()
        {
            CompositionHelper.MefCompose(this);
        }

        public bool ModuleAvailable(Module module)
        {
            switch (module)
            {
                case Module.UserModule:
                    {
                        var plugins = MefExports.GetInstance();
                        return plugins.Authenticator != null && plugins.Authenticator.Any();
                    }
                case Module.LicensingModule:
                    return LicenseAction != null;
                default:
                    return false;
            }
        }
    }
}
namespace ElriDex.UserModule.Models.Permission
{
    public class Permission : IPermission
    {
        public Guid Key { get;}
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IEnumerable<string> DependentPermissions { get; set; }

        public PermissionModel PermissionModel { get; internal set; }

        public Permission(Guid permissionKey, string code, string name = "", string description = "", IEnumerable<string> dependentPermissions = null)
        {
            if (permissionKey == default(Guid))
            {
                throw new ArgumentException("Default GUID is not allowed.");
            }
            Code = code;
            Key = permissionKey;
            Name = name;
            Description = description;
            DependentPermissions = dependentPermissions ?? new List<string>();
        }
        public Permission(string permissionKey, string code, string name = "", string description = "", IEnumerable<string> dependentPermissions = null) : this(System.Guid.Parse(permissionKey), code,name,description,dependentPermissions)
        { }
    }
    public class PermissionGroup
    {
        public string Name { get;}
        public string Description { get; }
        public PermissionGroup Parent { get; internal set; }
        public PermissionModel PermissionModel { get; internal set; }
        public List<PermissionGroup> PermissionGroups { get; } = new List<PermissionGroup>();
        public List<IPermission> Permissions { get; } = new List<IPermission>();


        public PermissionGroup(string name = "", string description = "")
        {
            Name = name;
            Description = description;
        }

        public PermissionGroup AddPermission(Permission permission)
        {
            if (PermissionModel.PermissionKeyExists(permission.Key))
            {
                throw new Exception($"Duplicate permission key: {permission.Key}");
            }
            permission.PermissionModel = PermissionModel;
            Permissions.Add(permission);
            return this;
        }

        public PermissionGroup AddPermissionGroup(PermissionGroup permissionGroup)
        {
            permissionGroup.PermissionModel = PermissionModel;
            permissionGroup.Parent = this;
            PermissionGroups.Add(permissionGroup);
            return permissionGroup;
        }

        public bool HasPermissionKey(Guid key)
        {
            return Permissions.Any(p => p.Key.Equals(key)) ||
                   PermissionGroups.Any(gr => gr.HasPermissionKey(key));
        }

        public IEnumerable<IPermission> GetPermissions()
        {
            return Permissions.Union(PermissionGroups.SelectMany(gr => gr.GetPermissions()));
        }
    }
    [InheritedExport]
    public class PermissionModel
    {
        public IEnumerable<IPermission> Permissions
        {
            get
            {
                return PermissionGroups.SelectMany(gr => gr.GetPermissions());
            }
        }
        public List<PermissionGroup> PermissionGroups { get; } = new List<PermissionGroup>();
        
        public PermissionGroup AddPermissionGroup(PermissionGroup permissionGroup)
        {
            permissionGroup.PermissionModel = this;
            PermissionGroups.Add(permissionGroup);
            return permissionGroup;
        }
        public bool PermissionKeyExists(Guid key)
        {
            return PermissionGroups.Any(gr => gr.HasPermissionKey(key));
        }
    }
}
namespace ElriDex.UserModule.Authentication
{
    using ElriDex;
    using ElriDex.UserModule.Authentication;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Lordenix.Helpers;

    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public class AuthenticationAttribute : AuthorizeAttribute
    {
        private string _name;
        private string _description;
        string lastRequest = "";
        public string Name { get { return _name; } set { _name = value; } }
        public string Description { get { return _description; } set { _description = value; } }

        protected virtual CustomPrincipal CurrentUser
        {
            get { return HttpContext.Current.User as CustomPrincipal; }
        }
        private List<IAuthorization> authorizationOptions = MefExports.GetInstance().Authorization;

        public AuthenticationAttribute()
        {
            _name = string.Empty;
            _description = string.Empty;
        }

        public AuthenticationAttribute(string name)
        {
            _name = name;
            _description = string.Empty;
        }

        public AuthenticationAttribute(string name, string description)
        {
            _name = name;
            _description = description;
        }

        public override void OnAuthorization(AuthorizationContext authorizationContext)
        {
            IUser tempUser = null;
            if (CurrentUser == null)
            {
                lastRequest = "";
            }
            if (string.Compare(ConfigurationManager.AppSettings.Get("IsDeploying"), "true", true) == 0)
            {
                tempUser = (authorizationContext.HttpContext.User as IUserPrincipal)?.User;
                if ((tempUser == null) || !tempUser.IsType("Admin", "SuperAdmin"))
                {
                    authorizationContext.Result = new RedirectToRouteResult(
                        new System.Web.Routing.RouteValueDictionary {
                            {"action", "Logout"},
                            {"controller", "Authentication"}
                        });
                    return;
                }
            }
            if ((authorizationOptions == null) || (authorizationOptions.Count == 0))
            {
                return;
            }
            if (authorizationContext.ActionDescriptor.GetCustomAttributes(typeof(AuthorizeAttribute), true).Count() == 0)
            {
                return;
            }
            IAuthorization authorizationOption = null;

            var authorizationFilter = authorizationContext.ActionDescriptor.GetCustomAttributes(typeof(AuthenticationAttribute), true).FirstOrDefault() as AuthenticationAttribute;

            if (authorizationContext.HttpContext.Request.Url.ToString().ToLower().IndexOf("/api/") > 0)
            {
                authorizationOption = authorizationOptions.FirstOrDefault(a => a.GetType().Name.IndexOf("Api") >= 0);
                if (authorizationOption != null)
                {
                    if (authorizationOption.OnAuthorization(this.Name))
                    {
                        return;
                    }
                    authorizationOption.HandleUnauthorizedRequest(authorizationContext);
                }
            }
            authorizationOption = authorizationOptions.FirstOrDefault(a => a.GetType().Name.IndexOf("Api") == -1);
            if (authorizationOption.OnAuthorization(this.Name))
            {
                lastRequest = "";
                return;
            }
            authorizationOption.HandleUnauthorizedRequest(authorizationContext);
            HandleUnauthorizedRequest(authorizationContext);
        }
        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.Result = new JsonResult() { JsonRequestBehavior = JsonRequestBehavior.AllowGet };
                filterContext.HttpContext.Response.StatusCode = 401;
                filterContext.Result.ExecuteResult(filterContext);
                return;
            }
            if (filterContext.HttpContext.Request.Url.ToString() == lastRequest)
            {
                filterContext.Result = new RedirectToRouteResult(
                        new System.Web.Routing.RouteValueDictionary{
                        {"action","Logout"},
                        {"controller","Authentication"},
                        {"error","You don't have permissions yet."}
                    });
                lastRequest = "";
                return;
            }
            lastRequest = filterContext.HttpContext.Request.Url.ToString();
            base.HandleUnauthorizedRequest(filterContext);
        }
    }
}
namespace ElriDex.UserModule.Authentication
{
    using System;
    using System.Security.Principal;

    public class CustomPrincipal : IPrincipal
    {
        public IIdentity Identity { get; private set; }

        public bool IsInRole(string role)
        {
            throw new NotImplementedException();
        }

        public CustomPrincipal(string username)
        {
            this.Identity = new GenericIdentity(username);
        }

        public long UserId { get; set; }
    }
}
namespace ElriDex.UserModule.Authentication
{
    using System;
    public class CustomPrincipalSerializeModel
    {
        public long UserId { get; set; }
        public Guid SessionID { get; set; }

    }
}
