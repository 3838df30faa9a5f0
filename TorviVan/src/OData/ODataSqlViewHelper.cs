/*
 * Turns instances of the runtime-compiled view types into untyped EDM entity objects for OData
 * responses. Two static concurrent dictionaries, shared by all view types, hold the caches:
 * property lists keyed by CLR type, and EDM property names keyed by CLR property name alone.
 * MapClrTypeToEdmEntity fills both caches on first use, then copies values, optionally limited to
 * a select list. MapSelectToEdmEntity copies the values of an already projected select/expand
 * result.
 */
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Query;
using Microsoft.OData.Edm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorviVan.OData
{
    public static class ODataSqlViewHelper
    {
        static ConcurrentDictionary<Type, PropertyInfo[]> TypePropertiesCache { get; } = new ConcurrentDictionary<Type, PropertyInfo[]>();
        /// <summary>
        /// Keyed only by CLR property name, so the EDM name first found for a name is used for that
        /// name on every view.
        /// </summary>
        static ConcurrentDictionary<string, string> EdmPropertyCache { get; } = new ConcurrentDictionary<string, string>();

        public static IEdmEntityObject MapClrTypeToEdmEntity(IEdmEntityType entityType, object objectToMap, string[] selectProperties = null)
        {
            var type = objectToMap.GetType();
            SetupCacheForType(type);

            PropertyInfo[] properties;
            if (!TypePropertiesCache.TryGetValue(type, out properties))
            {
                throw new Models.Exceptions.TorviVanException($"OData View: Unable to get properties for object type: {type} from cache");
            }

            SetupEdmPropertyCache(entityType, properties);
            
			var edmEntity = new EdmEntityObject(entityType);
			foreach (var propertyInfo in properties)
			{
				string edmProperty;
				// Properties with no matching EDM property are left out of the entity.
				if (!EdmPropertyCache.TryGetValue(propertyInfo.Name, out edmProperty))
				{
					continue;
				}

				// selectProperties holds EDM names and is compared ignoring case; null means all
				// mapped properties.
				if (selectProperties != null && !selectProperties.Contains(edmProperty, StringComparer.CurrentCultureIgnoreCase))
				{
					continue;
				}
				edmEntity.TrySetPropertyValue(edmProperty, propertyInfo.GetValue(objectToMap));
			}

            return edmEntity;
        }

        public static IEdmEntityObject MapSelectToEdmEntity(IEdmEntityType entityType, ISelectExpandWrapper selectExpandWrapper)
        {
            var dictionary = selectExpandWrapper.ToDictionary();

            var entityObject = new EdmEntityObject(entityType);
            foreach (var value in dictionary)
            {
                entityObject.TrySetPropertyValue(value.Key, value.Value);
            }

            return entityObject;
        }

		public static void SetupCacheForType(Type type)
        {
            // If two threads race here, TryAdd keeps whichever array arrives first.
            if (!TypePropertiesCache.ContainsKey(type))
            {
                var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                TypePropertiesCache.TryAdd(type, properties);
            }
        }

        public static void SetupEdmPropertyCache(IEdmEntityType entityType, PropertyInfo[] properties)
        {
            // Only names not yet cached are looked up. A name with no EDM match is never cached,
            // so it is looked up again on every call.
            foreach (var property in properties.Where(x => !EdmPropertyCache.ContainsKey(x.Name)))
            {
                // Regardless of the property on this class,
                // the EDM might have a different name
                // We can get the Edm name of it via this property
                var edmProperty = entityType.DeclaredProperties.FirstOrDefault(x => x.Name.Equals(property.Name, StringComparison.CurrentCultureIgnoreCase))?.Name;

                if (!string.IsNullOrWhiteSpace(edmProperty))
                {
                    EdmPropertyCache.TryAdd(property.Name, edmProperty);
                }
            }
        }
    }
}
