/*
 * Carries the LordenixCore that a ProvideCore handler hands back to LazyDataAware's long
 * conversion.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lordenix.DataAwareObject
{
    [ExcludeFromCodeCoverage]
    public class LazyCoreFetcherEventArgs : EventArgs
    {
        public LordenixCore Core { get; set; }
    }
}
