/*
 * Loads a module assembly from a file path and indexes its controller types by lowercase contract
 * name, so lookups by controller name ignore case. The constructor does all the work: it records
 * the module name and the directory of the file, loads the assembly and scans it. Any load or scan
 * failure therefore surfaces from the constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.Mvc;
using System.ComponentModel.Composition;

namespace ElriDex.MEF.Models
{
    public class ModuleInfo
    {
        private string moduleName;
        private Assembly assembly;
        private Dictionary<string, Type> controllers;

        public string rootDirectory { get; set; }

        public string ModuleName { get { return this.moduleName; } }
        public Assembly Assembly { get { return this.assembly; } }

        public ModuleInfo(string moduleName, string path)
        {
            this.moduleName = moduleName;
            this.rootDirectory = Path.GetDirectoryName(path);
            this.controllers = new Dictionary<string, Type>();
            this.assembly = Assembly.LoadFrom(path);
            this.loadControllers();
        }

        private void loadControllers()
        {
            try
            {
                // Any failure here, such as a type that cannot load or a duplicate key, is
                // passed on to the caller, so the module does not load with only some controllers.
                var types = this.assembly.GetTypes().Where(t => typeof(IController).IsAssignableFrom(t));

                foreach (var type in types)
                {
                    // Keys are lowercased here and again on every lookup, so "Home", "home" and
                    // "HOME" all reach the same entry.
                    this.controllers.Add(this.getContractName(type).ToLower(), type);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// An ExportAttribute with a non-empty contract name wins. Otherwise the last ten
        /// characters, the length of "Controller", are cut off, so HomeController gives Home.
        /// </summary>
        private string getContractName(Type type)
        {
            string contractName = string.Empty;
            if (type.GetCustomAttributes(typeof(ExportAttribute), true).FirstOrDefault() is ExportAttribute
                && !string.IsNullOrEmpty(((ExportAttribute)type.GetCustomAttributes(typeof(ExportAttribute), true).FirstOrDefault()).ContractName))
            {
                contractName = ((ExportAttribute)type.GetCustomAttributes(typeof(ExportAttribute), true).FirstOrDefault()).ContractName;
            }

            if (!string.IsNullOrEmpty(contractName))
                return contractName;
            else
                return type.Name.Substring(0, type.Name.Length - "Controller".Length);
        }

        public bool GetController(string name, out Type type)
        {
            // name must not be null, since ToLower is called on it.
            return this.controllers.TryGetValue(name.ToLower(), out type);
        }

        public bool HasController(string controllerName)
        {
            return this.controllers.ContainsKey($"{controllerName.ToLower()}");
        }
    }
}
