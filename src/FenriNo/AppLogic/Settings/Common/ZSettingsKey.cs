using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FenriNo.AppLogic.Settings.Common
{
    /// <summary>
    /// Finds the storage key of a settings type. The key methods are the public static methods
    /// marked ZAttSettingsKeyMethod in the classes marked ZAttSettingsKeyClass of the game's
    /// assembly; they are collected once, on first use.
    /// </summary>
    public static class ZSettingsKey
    {
        private static Dictionary<Type, MethodInfo> _methods;

        private static readonly object _lock = new object();

        /// <summary>
        /// Every settings type that has a key method.
        /// </summary>
        public static IEnumerable<Type> GetSettingsTypes()
        {
            return GetMethods().Keys.ToList();
        }

        public static string For<T>(params object[] args)
        {
            return For(typeof(T), args);
        }

        /// <summary>
        /// The arguments go to the key method as its one object array, e.g. the room id or the
        /// gameplay mode. Throws for a type without a key method.
        /// </summary>
        public static string For(Type type, params object[] args)
        {
            MethodInfo method;
            if (!GetMethods().TryGetValue(type, out method))
            {
                throw new InvalidOperationException(string.Format("No possible key for type: {0}", type.FullName));
            }
            return (string)method.Invoke(null, new object[] { args });
        }

        private static Dictionary<Type, MethodInfo> GetMethods()
        {
            lock (_lock)
            {
                if (_methods == null)
                {
                    var methods = new Dictionary<Type, MethodInfo>();
                    foreach (var type in typeof(ZSettingsKey).Assembly.GetTypes())
                    {
                        if (!type.IsDefined(typeof(ZAttSettingsKeyClassAttribute), false))
                            continue;
                        foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                        {
                            var attribute = method.GetCustomAttribute<ZAttSettingsKeyMethodAttribute>(false);
                            if (attribute == null)
                                continue;
                            if (methods.ContainsKey(attribute.targetType))
                            {
                                throw new InvalidOperationException(string.Format("Two key methods for {0}: {1}.{2} and {3}.{4}",
                                    attribute.targetType.FullName, methods[attribute.targetType].DeclaringType.FullName,
                                    methods[attribute.targetType].Name, type.FullName, method.Name));
                            }
                            methods[attribute.targetType] = method;
                        }
                    }
                    _methods = methods;
                }
                return _methods;
            }
        }
    }
}
