/*
 * Holds one module's name, full name and version, and whether it is a Lordenix module, all in
 * public mutable fields.
 */
using System;
using System.Web;

namespace TorviVan.Structs
{
	public struct VersionData
	{
		public string ModuleName;
		public string FullName;
		public string Version;
		public bool IsLordenixModule;

		public VersionData(string moduleName, string fullName, string version, bool isLordenixModule)
		{
			ModuleName = moduleName;
			FullName = fullName;
			IsLordenixModule = isLordenixModule;
			Version = version;
		}
	}
}
