// Stand-in for MefContrib.Hosting.Generics (not served by NuGet): a small working replacement
// holding only the members the project uses. A registry maps open generic contracts to the open
// generic types that implement them.
using System;
using System.Collections.Generic;

namespace MefContrib.Hosting.Generics
{
    public interface IGenericContractRegistry
    {
        /// <summary>
        /// The registered implementations, keyed by open generic contract type.
        /// </summary>
        IDictionary<Type, IList<Type>> GetMappings();
    }
}
