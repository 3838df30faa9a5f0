/*
 * Exported through MEF as an IMefModule that reports the diagnostics module as its type;
 * Initialize does nothing, and Install runs MEF composition on this instance.
 */
using System.ComponentModel.Composition;

using Diagnostics.BLL;
using ElriDex.MEF;
using Lordenix.Helpers;
using ElriDex.Enums;

namespace Diagnostics.BLL.MEF
{
    [Export(typeof(IMefModule))]
    public class MefModule : IMefModule
    {
        public Module ModuleType
        {
            get
            {
                return Module.DiagnosticsModule;
            }
        }

        public void Initialize(MefInstallationContext context)
        {

        }

        public void Install(MefInstallationContext context)
        {
            CompositionHelper.MefCompose(this);
        }
    }
}
