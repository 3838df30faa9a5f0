using ElriDex.UserModule.Models.Permission;
using ElriDex.UserModule.Services;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace TorviVan.Helpers.UserModule
{
    /// <summary>
    /// Object permissions for the current user of the core (the one given to SetCore, else the
    /// request's core). The program keeps no per-object grants (they live in the user module's
    /// store), so the rule is: an object is permitted only when the core's current user is a super
    /// admin; other users, and a core without a user, are refused.
    /// </summary>
    [Export(typeof(IPermissionService))]
    public class PermissionService : IPermissionService
    {
        private LordenixCore core;

        private LordenixCore Core
        {
            get { return core ?? ModelCoreProviderHelper.CoreFetcher(); }
        }

        public void SetCore(LordenixCore core)
        {
            this.core = core;
        }

        public bool HasObjectPermission<T>(T objectToCheck) where T : IDataAwareObject
        {
            return Core.CurrentUser?.IsSuperAdmin == true;
        }

        public IEnumerable<T> FilterByObjectPermissions<T>(IEnumerable<T> inputObjects) where T : IDataAwareObject
        {
            return inputObjects.Where(HasObjectPermission).ToList();
        }

        public bool DoesPermissionKeyExists(Guid key) => throw NotServed();
        public void CreatePermission(IPermission permission) => throw NotServed();
        public IPermission GetPermissionById(long id) => throw NotServed();
        public IEnumerable<IPermission> GetAll() => throw NotServed();
        public void InitializePermissions() => throw NotServed();

        private static NotSupportedException NotServed()
        {
            return new NotSupportedException("Nothing in the program calls this; permissions are kept by the user module.");
        }
    }
}
