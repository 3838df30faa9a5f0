// Stand-in for MefContrib.Hosting.Generics (not served by NuGet): a small working replacement
// holding only the members the project uses. Subclasses fill the registry in Initialize by
// calling Register; Initialize runs once, on the first read of the mappings.
using System;
using System.Collections.Generic;

namespace MefContrib.Hosting.Generics
{
    public abstract class GenericContractRegistryBase : IGenericContractRegistry
    {
        private readonly Dictionary<Type, IList<Type>> mappings = new Dictionary<Type, IList<Type>>();
        private readonly object syncRoot = new object();
        private bool initialized;

        protected abstract void Initialize();

        /// <summary>
        /// Registers an implementation for a generic contract; constructed generic types are
        /// registered by their open definition.
        /// </summary>
        protected void Register(Type contractType, Type implementationType)
        {
            if (contractType == null) throw new ArgumentNullException(nameof(contractType));
            if (implementationType == null) throw new ArgumentNullException(nameof(implementationType));

            var contract = contractType.IsGenericType ? contractType.GetGenericTypeDefinition() : contractType;
            var implementation = implementationType.IsGenericType ? implementationType.GetGenericTypeDefinition() : implementationType;

            if (!mappings.TryGetValue(contract, out var implementations))
            {
                implementations = new List<Type>();
                mappings.Add(contract, implementations);
            }

            if (!implementations.Contains(implementation))
            {
                implementations.Add(implementation);
            }
        }

        public IDictionary<Type, IList<Type>> GetMappings()
        {
            lock (syncRoot)
            {
                if (!initialized)
                {
                    initialized = true;
                    Initialize();
                }

                return mappings;
            }
        }
    }
}
