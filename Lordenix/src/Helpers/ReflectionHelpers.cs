using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Serialization;

namespace Lordenix.Helpers {
    public static class ReflectionHelpers {
        public static string GetMethodName<T, U>(Expression<Func<T, U>> expression)
        {
            // Only a method call as the lambda body is accepted, e.g. x => x.Save() gives "Save";
            // a property access or conversion throws.
            var method = expression.Body as MethodCallExpression;
            if (method != null)
                return method.Method.Name;

            throw new ArgumentException("Expression is wrong");
        }


        /// <summary>
        /// Check if a type inherits from a generic type
        /// </summary>
        /// <param name="generic">The generic type</param>
        /// <param name="toCheck">The type to check</param>
        /// <returns>true if toCheck inherits from generic</returns>
        public static bool IsTypeDerivedFromGeneric(Type generic, Type toCheck)
        {
            // Walks up the base class chain only, so implemented generic interfaces are not
            // matched; typeof(object) ends the walk.
            while (toCheck != null && toCheck != typeof(object))
            {
                // Closed generic types are reduced to their open definition, so List<int> matches
                // typeof(List<>).
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Gets all types for a given Interface within the current AppDomain.
        /// </summary>
        /// <param name="myInterface">The interface myInterface.</param>
        /// <param name="excludeSelf">When true the interface itself is not returned</param>
        /// <returns>
        /// A collection of types that implement the given interface.
        /// </returns>
        public static List<Type> GetTypesImplementingInterface(this Type myInterface, bool excludeSelf = false)
        {
            var typesImplementingInterface = new List<Type>();

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assemblies whose names contain these fragments are skipped to limit the scan;
                // Contains is substring matching, so any name containing "DotNet" is skipped too.
                if (
                    !assembly.GetName().Name.Contains("System.")
                    && !assembly.GetName().Name.Contains("DotNet")
                    && !assembly.GetName().Name.Contains("DevExpress")
                    && !assembly.GetName().Name.Contains("Westwind")
                    && !assembly.GetName().Name.Contains("Microsoft.AspNetCore")
                    && !assembly.GetName().Name.Contains("Swashbuckle.AspNetCore")
                )
                {
                    // myInterface itself is assignable from itself, so it is part of the result
                    // unless excludeSelf is true; abstract classes and other interfaces deriving
                    // from it are included as well.
                    typesImplementingInterface.AddRange(GetTypesSafely(assembly).Where(t =>
                        myInterface.IsAssignableFrom(t)
                        && (!excludeSelf || excludeSelf && t != myInterface)));
                }
            }

            return typesImplementingInterface;
        }

        /// <summary>
        /// Returns a method from a give object with the following critera
        /// name and the expected parameters
        /// </summary>
        /// <param name="obj">object caller</param>
        /// <param name="methodName">methodname to search</param>
        /// <param name="expectedParameterCount">expected method parameters</param>
        /// <returns>method info</returns>
        public static MethodInfo GetMethodWithParameters(this object obj, String methodName, int expectedParameterCount)
        {
            // Returns the first public method with this name and parameter count, so overloads
            // with equal counts are picked in reflection order; null when none match.
            return obj.GetType().GetMethods().FirstOrDefault(mi => mi.Name == methodName && mi.GetParameters().Count() == expectedParameterCount);
        }

        /// <summary>
        /// Returns a generic method from a give object with the following critera
        /// </summary>
        /// <param name="obj">object caller</param>
        /// <param name="methodName">generic method name to search</param>
        /// <param name="genericParameterCount">generic paramters method should support</param>
        /// <param name="expectedParameterCount">method paramters</param>
        /// <returns>generic method info</returns>
        public static MethodInfo GetGenericMethodWithParameters(object obj, String methodName, int genericParameterCount, int expectedParameterCount)
        {
            return obj.GetType().GetMethods().FirstOrDefault(mi => mi.Name == methodName &&
                                                                           mi.IsGenericMethod &&
                                                                           mi.GetGenericArguments().Count() == genericParameterCount &&
                                                                           mi.GetParameters().Count() == expectedParameterCount);
        }


        /// <summary>
        /// Gets all types for a given Interface within the given folder.
        /// </summary>
        /// <param name="myInterface">The interface myInterface.</param>
        /// <param name="folderPath">Folder path with dll's to search types</param>
        /// <returns>List with all types.</returns>
        public static List<Type> GetTypesImplementingInterfaceWithinFolder(Type myInterface, string folderPath)
        {
            // Only the top directory is searched, without subfolders.
            var assembliesPath = Directory.GetFiles(folderPath, "*.dll");

            // Every DLL is loaded into the current AppDomain before filtering, and a file that is
            // not a valid assembly makes LoadFile throw.
            var assemblies = assembliesPath.Select(Assembly.LoadFile).ToList();

            if (0 == assemblies.Count)
            {
                return new List<Type>();
            }

            var typesImplementingInterface = new List<Type>();

            foreach (var assembly in assemblies.Where(assembly =>
                !assembly.GetName().Name.Contains("System.")
                && !assembly.GetName().Name.Contains("DotNet")
                && !assembly.GetName().Name.Contains("DevExpress")
                && !assembly.GetName().Name.Contains("Westwind")))
            {
                // Unlike GetTypesImplementingInterface, this list always includes the interface
                // itself when it is defined in one of the loaded assemblies.
                typesImplementingInterface.AddRange(GetTypesSafely(assembly).Where(myInterface.IsAssignableFrom));
            }

            return typesImplementingInterface;
        }

        /// <summary>
        /// Gets types safely
        /// </summary>
        /// <param name="assembly">Assembly containing type</param>
        /// <returns>List with types</returns>
        private static IEnumerable<Type> GetTypesSafely(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types fail to load, the types that did load are still returned; failed
                // ones appear as null entries and are dropped.
                return ex.Types.Where(x => x != null);
            }
        }

        /// <summary>
        /// Takes only the first generic argument of each matching interface, so for a two-argument
        /// interface the second is ignored; one entry is added per distinct closed interface.
        /// </summary>
        public static List<Type> GetGenericInterfaceArguments(this Type type, Type interfaceType)
        {
            var genericArguments = new List<Type>();

            foreach (var currentInterface in type.GetInterfaces())
            {
                if (currentInterface.IsGenericType && currentInterface.GetGenericTypeDefinition() == interfaceType)
                {
                    genericArguments.Add(currentInterface.GetGenericArguments()[0]);
                }
            }

            return genericArguments;
        }
    }
}
