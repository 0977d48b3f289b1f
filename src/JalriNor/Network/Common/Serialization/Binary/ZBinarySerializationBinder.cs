/*
 * Restricts binary deserialization to types from registered assemblies, or generic
 * System.Collections.Generic types whose arguments qualify in turn. Callers register message types
 * with AddAssemblies on the shared defaultBinder before deserializing. BindToType then searches
 * the registered assemblies in registration order and refuses anything else with a
 * SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JalriNor.Network.Common.Serialization.Binary
{
    /// <summary>
    /// This class used only to serialize binary messages
    /// </summary>
    public sealed class ZBinarySerializationBinder : SerializationBinder
    {
        List<Assembly> _assemblies;
        /// <summary>
        /// Keys are type full names; values are only ever set to true, so this works as a set of
        /// registered types.
        /// </summary>
        Dictionary<string, bool> _types;

        static ZBinarySerializationBinder _defaultBinder;

        public static ZBinarySerializationBinder defaultBinder
        {
            get
            {
                return _defaultBinder;
            }
        }

        static ZBinarySerializationBinder()
        {
            _defaultBinder = new ZBinarySerializationBinder();
        }

        private ZBinarySerializationBinder()
        {
            _assemblies = new List<Assembly>();
            _types = new Dictionary<string, bool>();
        }

        public bool HasAssembly(Type type)
        {
            bool hasAssembly = false;

            try
            {
                // A missing name throws KeyNotFoundException, which the catch turns into false.
                hasAssembly = _types[type.FullName];
            }
            catch (Exception)
            {
                hasAssembly = false;
            }

            return hasAssembly;
        }

        public void AddAssemblies(params Type[] types)
        {
            for (int i = 0; i < types.Length; ++i)
            {
                var type = types[i];

                if (!HasAssembly(type))
                {
                    var assembly = Assembly.GetAssembly(type);
                    
                    // Several types from one assembly add that assembly once, while each type name
                    // is still recorded.
                    if(!_assemblies.Contains(assembly))
                    {
                        _assemblies.Add(assembly);
                    }

                    _types[type.FullName] = true;
                }
            }
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;
            
            for(int i = 0; i < _assemblies.Count; ++i)
            {
                // Now we have to find the type in the assembly
                typeToDeserialize = _assemblies[i].GetType(typeName);

                if (typeToDeserialize != null)
                {
                    break;
                }
            }

            // Any other type is bound only as a generic collection whose arguments are message,
            // primitive or such collection types; the rest is refused, not loaded by its name.
            if (typeToDeserialize == null)
            {
                // Type.GetType returns null when the name cannot be resolved, and the check below
                // then rejects it.
                typeToDeserialize = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                if (!IsCollectionOfMessageTypes(typeToDeserialize))
                {
                    throw new SerializationException(string.Format("Type {0} is not a message type", typeName));
                }
            }

            return typeToDeserialize;
        }

        private bool IsCollectionOfMessageTypes(Type type)
        {
            // Example: Dictionary<string, List<int>> passes, since string and int have non-Object
            // type codes and the inner List recurses; List<object> fails unless object's assembly
            // was registered.
            return type != null && type.IsGenericType && type.Namespace == "System.Collections.Generic" &&
                type.GetGenericArguments().All(x => _assemblies.Contains(x.Assembly) || Type.GetTypeCode(x) != TypeCode.Object || IsCollectionOfMessageTypes(x));
        }
    }
}
