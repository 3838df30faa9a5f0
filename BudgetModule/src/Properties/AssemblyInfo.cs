using System.Reflection;
using System.Runtime.InteropServices;

// Product name and product code of the application; licensing (LicenseV2ModuleApi.Licensing.Start)
// reads both from the assembly that holds DORDERA.MvcApplication.
[assembly: AssemblyProduct("DORDERA")]
[assembly: Guid("4171514c-fb44-4d27-8fb1-12fb7683f8fc")]
