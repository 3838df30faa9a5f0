/*
 * Holds a LordenixCore that is set once at construction and only read afterwards.
 */
using Lordenix;

namespace ElriDex.MEF
{
    public class MefInstallationContext
    {
        public LordenixCore Core { get; }

        public MefInstallationContext(LordenixCore core)
        {
            this.Core = core;
        }
    }
}
