using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using ElriDex.UserModule.Models.Permission;
using ElriDex.UserModule.Services;
using Lordenix;
using Lordenix.DataAwareObject;
using Lordenix.Helpers;

namespace Program.Tests.Reports
{
    /// <summary>
    /// Test double for the user module's permission service, exported so the report controllers'
    /// MEF imports find it: object permission is refused for the records whose IDs are in Denied.
    /// </summary>
    [Export(typeof(IPermissionService))]
    public class TestPermissionService : IPermissionService
    {
        public static HashSet<long> Denied { get; } = new HashSet<long>();
        public static List<long> Asked { get; } = new List<long>();

        /// <summary>
        /// Puts this test assembly into the catalog that CompositionHelper.MefCompose builds, in
        /// place of TorviVan.dll's own permission service.
        /// </summary>
        public static void Export()
        {
            CompositionHelper.AdditionalProjects.Remove("TorviVan.dll");
            var file = Path.GetFileName(typeof(TestPermissionService).Assembly.Location);
            if (!CompositionHelper.AdditionalProjects.Contains(file))
            {
                CompositionHelper.AdditionalProjects.Add(file);
            }
        }

        public bool HasObjectPermission<T>(T objectToCheck) where T : IDataAwareObject
        {
            Asked.Add(objectToCheck.ID);
            return !Denied.Contains(objectToCheck.ID);
        }

        public IEnumerable<T> FilterByObjectPermissions<T>(IEnumerable<T> inputObjects) where T : IDataAwareObject
        {
            return inputObjects.Where(HasObjectPermission).ToList();
        }

        public void SetCore(LordenixCore core) { }
        public bool DoesPermissionKeyExists(Guid key) { throw new NotSupportedException(); }
        public void CreatePermission(IPermission permission) { throw new NotSupportedException(); }
        public IPermission GetPermissionById(long id) { throw new NotSupportedException(); }
        public IEnumerable<IPermission> GetAll() { throw new NotSupportedException(); }
        public void InitializePermissions() { throw new NotSupportedException(); }
    }
}
