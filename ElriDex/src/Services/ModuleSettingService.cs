/*
 * Reads and writes name/value settings scoped by module, stored as ModuleSetting records. Lookups
 * filter on Module and Name and take the first match. SetModuleSetting runs an update query when a
 * matching record exists and saves a new record otherwise. Deletion works by record ID only.
 */
namespace ElriDex.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using ElriDex.Enums;
    using ElriDex.MEF.Models;
    using Lordenix;
    using Lordenix.DataAwareObject;
    using Lordenix.Helpers;

    public class ModuleSettingService : Lordenix.DataAwareObject.DataAwareObject
    {
        public ModuleSettingService() : base(ModelCoreProviderHelper.CoreFetcher())
        {
        }
        public ModuleSettingService(LordenixCore core) : base(core)
        {
        }

        public string GetModuleSetting(Module module, string settingName)
        {
            ModuleSetting setting = new ModuleSetting(LinkedLordenixCore)
                .GetList<ModuleSetting>(new Dictionary<string, object>() { { "Module", (long)module }, { "Name", settingName } })
                .ToList()
                .FirstOrDefault();

            // A missing setting yields an empty string rather than null, so callers cannot tell an
            // absent setting from one stored as empty.
            if (setting == null)
            {
                return "";
            }
            return setting.Value;
        }
        public IEnumerable<ModuleSetting> GetAllModuleSettings()
        {
            return new ModuleSetting(LinkedLordenixCore).GetList<ModuleSetting>(new Dictionary<string, object>()).ToList();
        }
        /// <summary>
        /// Being static, it uses the parameterless ModuleSetting constructor, and so the shared
        /// core rather than LinkedLordenixCore; it also returns the list without materialising it.
        /// </summary>
        public static IEnumerable<ModuleSetting> GetModuleSettings(Module module)
        {
            return new ModuleSetting().GetList<ModuleSetting>(new Dictionary<string, object>() { { "Module", module } });
        }

        public ModuleSetting SetModuleSetting(Module module, string settingName, string value)
        {
            ModuleSetting setting = new ModuleSetting(LinkedLordenixCore)
                .GetList<ModuleSetting>(new Dictionary<string, object>() { { "Module", module }, { "Name", settingName } }).ToList()
                .FirstOrDefault();

            // Both branches below replace this instance, so it is never returned.
            var returnedSetting = new ModuleSetting();
            if (setting != null)
            {
                // The update matches on Module and Name, so every row with that pair gets the new
                // value. The fetched object is then changed in memory to match, without a reload.
                var queryToRun = LinkedLordenixCore.Database.CreateUpdateQuery(
                    new ModuleSetting().TableName, new Dictionary<string, object> { { "Value", value } },
                    new Dictionary<string, object> { { "Module", module }, { "Name", settingName } });
                core.Database.Run(queryToRun);
                setting.Value = value;
                returnedSetting = setting;
            }
            else
            {
                // Built with the parameterless constructor, so it is tied to the shared core
                // rather than to this service's LinkedLordenixCore.
                var newSetting = new ModuleSetting { Module = module, Name = settingName, Value = value };
                newSetting.Save(false);
                returnedSetting = newSetting;
            }
            return returnedSetting;
        }

        /// <summary>
        /// Deletes by ID alone; no check is made that the row exists first.
        /// </summary>
        public void DeleteModuleSetting(long id)
        {
            var queryToRun = LinkedLordenixCore.Database.CreateDeletionQuery(new ModuleSetting().TableName,
                new Dictionary<string, object> { { "ID", id } });
            core.Database.Run(queryToRun);
        }
    }
}
