/*
 * Permission store keyed by Guid and long id, with creation, listing and initialization. It also
 * filters collections and checks single objects by object-level permission, for data-aware types
 * only. SetCore supplies the Lordenix core.
 */
using Lordenix;
using ElriDex.UserModule.Models.Permission;
using Lordenix.DataAwareObject;
using System;
using System.Collections.Generic;

namespace ElriDex.UserModule.Services
{
    public interface IPermissionService
    {
        void SetCore(LordenixCore core);

        bool DoesPermissionKeyExists(Guid key);

        void CreatePermission(IPermission permission);

        IPermission GetPermissionById(long id);

        IEnumerable<IPermission> GetAll();

        void InitializePermissions();

        IEnumerable<T> FilterByObjectPermissions<T>(IEnumerable<T> inputObjects) 
            where T : IDataAwareObject;

        bool HasObjectPermission<T>(T objectToCheck)
            where T : IDataAwareObject;
    }
}
