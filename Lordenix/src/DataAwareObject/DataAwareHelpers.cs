/*
 * Finds every type in the loaded assemblies that derives from DataAwareObject, directly or
 * indirectly. For each one it either constructs it with the given core or constructs it and drops
 * its table. Each bulk operation rescans the app domain on every call instead of keeping the type
 * list.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Lordenix.DataAwareObject
{
    public static class DataAwareHelpers
    {
        public static Type[] GetAllDataawareObjectTypes()
        {
            var types = new System.Collections.Generic.List<Type>();

            foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
            {
                types.AddRange((from t in ass.GetTypes() where t.IsSubclassOf(typeof(DataAwareObject)) select t).ToArray());
            }

            return types.ToArray();
        }

        public static void InitializeAllDataawareObjects(LordenixCore core)
        {
            Array.ForEach(GetAllDataawareObjectTypes(), type =>
            {
                // The instance is discarded, so constructing it with the core is the only effect.
                Activator.CreateInstance(type, core);
            });
        }

        public static void ClearAllDataawareTables(LordenixCore core)
        {
            Array.ForEach(GetAllDataawareObjectTypes(), type =>
            {
                var instance = Activator.CreateInstance(type, core) as DataAwareObject;

                var tableName = instance.GetType().GetField("tableName", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(instance) as string;
                core.Database.Run($"drop table [{tableName}]");
            });
        }
    }
}
