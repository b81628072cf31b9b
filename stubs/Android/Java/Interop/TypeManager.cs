// Stand-in for Xamarin.Android's Java.Interop.TypeManager: finds the managed type of a Java class through the lookups that assemblies register.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Java.Interop
{
    public static class TypeManager
    {
        static readonly ConcurrentDictionary<string, Converter<string, Type>> packages = new ConcurrentDictionary<string, Converter<string, Type>>();

        /// <summary>As on Android, loading an assembly runs its __TypeRegistrations.RegisterPackages.</summary>
        static TypeManager()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => RegisterAssembly(e.LoadedAssembly);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                RegisterAssembly(assembly);
        }

        static void RegisterAssembly(Assembly assembly)
        {
            Type registrations = assembly.GetType("Java.Interop.__TypeRegistrations");
            if (registrations != null)
                registrations.GetMethod("RegisterPackages").Invoke(null, null);
        }

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            for (int i = 0; i < packages.Length; i++)
                TypeManager.packages[packages[i]] = lookups[i];
        }

        /// <summary>
        /// Gives the managed name mapped to a Java class in "java/Name:Managed.Name" entries, with
        /// nested types written as Type.GetType reads them, or null when there is no entry.
        /// </summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (string mapping in mappings) {
                if (mapping.StartsWith(javaType + ":", StringComparison.Ordinal))
                    return mapping.Substring(javaType.Length + 1).Replace('/', '+');
            }
            return null;
        }

        /// <summary>Asks the lookup registered for the class's package, e.g. "com/google/android/gms/ads" for "com/google/android/gms/ads/AdView".</summary>
        public static Type GetJavaToManagedType(string className)
        {
            int slash = className.LastIndexOf('/');
            return slash > 0 && packages.TryGetValue(className.Substring(0, slash), out Converter<string, Type> lookup) ? lookup(className) : null;
        }
    }
}
