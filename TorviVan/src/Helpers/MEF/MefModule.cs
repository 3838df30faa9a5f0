using System.ComponentModel.Composition;
using Lordenix;
using ElriDex.MEF;
using Lordenix.Helpers;

namespace TorviVan.Helpers.MEF
{
    /// <summary>
    /// Exported so MEF discovery finds this module under the LordenixCoreApi module type.
    /// </summary>
    [Export(typeof(IMefModule))]
    public class MefModule : IMefModule
    {
        public ElriDex.Enums.Module ModuleType => ElriDex.Enums.Module.LordenixCoreApi;

        public void Initialize(MefInstallationContext context)
        {
        }

        /// <summary>
        /// Composes imports on this instance before creating tables, so anything imported is ready
        /// during table creation.
        /// </summary>
        public void Install(MefInstallationContext context)
        {
            CompositionHelper.MefCompose(this);
            CreateTables(context.Core);
        }

        private void CreateTables(LordenixCore core)
        {
        }
    }
}
