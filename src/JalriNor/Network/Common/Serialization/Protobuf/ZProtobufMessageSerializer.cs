/*
 * Serializes messages with protobuf-net through a runtime type model built by reflection rather
 * than contract attributes. PrepareSerialization builds a type together with its fields, base
 * classes and generic arguments, and gives registered message types integer ids. Serialize puts
 * that id in front of the protobuf body, and Deserialize reads it back to choose the type. Field
 * tags, subtype tags and ids all follow field names and registration order, so both peers must
 * register the same types in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JalriNor.Network.Common.Attribute;
using JalriNor.Collections;
using ProtoBuf;
using ProtoBuf.Meta;

namespace JalriNor.Network.Common.Serialization.Protobuf
{
    public class ZProtobufMessageSerializer : ZIMessageSerializer, IDisposable
    {
        const BindingFlags _flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.SetField;

        private RuntimeTypeModel _runtimeTypeModel;
        private readonly Dictionary<Type, HashSet<Type>> _subTypes = new Dictionary<Type, HashSet<Type>>();
        private readonly List<Type> _builtTypes = new List<Type>();
        private readonly Type _objectType = typeof(object);
        /// <summary>
        /// A two-way map between message id and type. Each id is the table's count when the type is
        /// added, so ids follow registration order.
        /// </summary>
        private ZBiDictionary<int, Type> _messagesTable = new ZBiDictionary<int, Type>();
        private Dictionary<Type, Type> _surrogates = new Dictionary<Type, Type>();

        public ZProtobufMessageSerializer()
        {
            Reset();
        }

        /// <summary>
        /// A new model drops all earlier definitions, so after Reset every other message type must
        /// be prepared again. The three built-in messages are registered first, in this order.
        /// </summary>
        public void Reset()
        {
            _runtimeTypeModel = RuntimeTypeModel.Create();
            _messagesTable.Clear();
            _builtTypes.Clear();
            _subTypes.Clear();
            PrepareSerialization(typeof(Protocol.Connection.ZClientConnectRequest));
            PrepareSerialization(typeof(Protocol.Connection.ZServerConnectResponse));
            PrepareSerialization(typeof(Protocol.General.ZServerErrorNotification));
        }

        public void PrepareSerialization(Type type)
        {
            int existingId;
            // A type gets an id when this call builds it, or when another type already built it as
            // a field, base or generic argument but it has no id yet. Repeats get no new id.
            // Neither do types the model already handled by itself, so GetTypeId later throws for
            // them.
            if (TryBuild(type) || (_builtTypes.Contains(type) && !_messagesTable.TryGetLeft(type, out existingId)))
            {
                _messagesTable.Add(_messagesTable.count, type);
            }
        }

        public byte[] Serialize(object message)
        {
            lock (message)
            {
                byte[] payload = null;

                using (MemoryStream stream = new MemoryStream())
                {
                    _runtimeTypeModel.SerializeWithLengthPrefix(stream, message, message.GetType(), PrefixStyle.Base128, 0);
                    payload = stream.ToArray();
                }

                // The layout is four bytes of type id in BitConverter's machine byte order, then
                // the Base128 length-prefixed body. For id 2 and a 7-byte body, the result is 11
                // bytes.
                var bytes = new byte[payload.Length + 4];
                var typeIdBytes = BitConverter.GetBytes(GetTypeId(message.GetType()));
                Array.Copy(typeIdBytes, 0, bytes, 0, 4);
                Array.Copy(payload, 0, bytes, 4, payload.Length);

                return bytes;
            }
        }

        public object Deserialize(byte[] buffer, int size)
        {
            lock (buffer)
            {
                // An unknown id throws here, outside the try block, so it is not wrapped with the
                // schema. size includes the four header bytes.
                var id = BitConverter.ToInt32(buffer, 0);
                var type = GetTypeById(id);

                try
                {
                    object message = null;

                    using (MemoryStream stream = new MemoryStream(buffer, 4, size - 4))
                    {
                        message = _runtimeTypeModel.DeserializeWithLengthPrefix(stream, null, type, PrefixStyle.Base128, 0);
                    }
                    return message;
                }
                catch (Exception e)
                {
                    // Any protobuf failure is wrapped with the schema, id and type name, and the
                    // original exception is kept as the inner one.
                    var schema = GetSchema(type);
                    throw new ArgumentException(
                        string.Format("Failed deserialize bytes, Schema is : {0}\nMessage id : {1}, message type : {2}",
                            schema, id, type.FullName), e);
                }
            }
        }

        public string GetSchema(Type type)
        {
            return _runtimeTypeModel.GetSchema(type);
        }

        public object Deserialize(byte[] bytes)
        {
            return Deserialize(bytes, bytes.Length);
        }

        public int GetTypeId(Type type)
        {
            int typeId = -1;
            if (!_messagesTable.TryGetLeft(type, out typeId))
            {
                throw new ArgumentNullException(string.Format("Cannot find id for type {0}", type.FullName));
            }
            return typeId;
        }

        public Type GetTypeById(int id)
        {
            Type type = null;

            if (!_messagesTable.TryGetRight(id, out type))
            {
                throw new ArgumentNullException(string.Format("Cannot find type for id {0}", id));
            }

            return type;
        }

        /// <summary>
        /// Empties the lookup tables but keeps the current model, so ids resolve again only after
        /// Reset.
        /// </summary>
        public void Dispose()
        {
            _messagesTable.Clear();
            _builtTypes.Clear();
            _subTypes.Clear();
            _surrogates.Clear();
        }

        /// <summary>
        /// Returns true only when this call adds the type to the model. The type joins _builtTypes
        /// before its fields are walked, so a field type that leads back here stops at the Contains
        /// check instead of recursing forever.
        /// </summary>
        private bool TryBuild(Type type)
        {
            lock (type)
            {
                if (_builtTypes.Contains(type))
                {
                    return false;
                }
                // Types the model reports as serializable are left to it, but a generic one such
                // as List<Foo> still gets Foo built.
                if (_runtimeTypeModel.CanSerialize(type))
                {
                    if (type.IsGenericType)
                    {
                        BuildGenerics(type);
                    }
                    return false;
                }

                var typeModel = _runtimeTypeModel.Add(type, false);
                _builtTypes.Add(type);
                var fields = GetFields(type);

                // Tags start at 1 in field-name order; for example, fields b and a become a=1 and
                // b=2. Renaming or adding a field therefore shifts the tags of every field that
                // sorts after it.
                var i = 1;
                foreach (FieldInfo field in fields)
                {
                    var member = typeModel.AddField(i, field.Name);
                    var optionalFields = (ZAttOptionalField[]) (System.Attribute.GetCustomAttributes(field, typeof(ZAttOptionalField)));
                    // Fields are required unless they are marked ZAttOptionalField, as
                    // ZProtocolResponse.errorMessage is.
                    member.IsRequired = (optionalFields.Length == 0);
                    i++;
                }

                // Deserialization skips constructors, so values a constructor sets, such as the
                // empty lists in ZClientConnectRequest, are not applied to received objects.
                typeModel.UseConstructor = false;

                BuildBaseClasses(type);
                BuildGenerics(type);

                foreach (var nextType in fields.Select(f => f.FieldType).Where(t => !t.IsPrimitive))
                {
                    TryBuild(nextType);
                }
            }

            return true;
        }

        private FieldInfo[] GetFields(Type type)
        {
            var result = new List<FieldInfo>(type.GetFields(_flags));
            result.Sort(delegate(FieldInfo prev, FieldInfo next)
                        {
                            return Comparer.Default.Compare(prev.Name, next.Name);
                        });
            return result.ToArray();
        }

        private void BuildBaseClasses(Type type)
        {
            Type baseType = type.BaseType;
            Type currentType = type;
            while (baseType != null && baseType != _objectType)
            {
                HashSet<Type> entry;
                if (!_subTypes.TryGetValue(baseType, out entry))
                {
                    entry = new HashSet<Type>();
                    _subTypes.Add(baseType, entry);
                }

                if (!entry.Contains(currentType))
                {
                    TryBuild(baseType);
                    _runtimeTypeModel[baseType].AddSubType(GenerateFieldNumber(entry), currentType);

                    Type surrogateType;
                    if (TryGetSurrogate(baseType, out surrogateType))
                    {
                        _runtimeTypeModel[baseType].SetSurrogate(surrogateType);
                    }
                    entry.Add(currentType);
                }
                currentType = baseType;
                baseType = baseType.BaseType;
            }
        }

        /// <summary>
        /// A non-generic type matches a listed key by full name. A generic type matches by its
        /// generic definition, and the surrogate is then closed over the same arguments and has
        /// those arguments built.
        /// </summary>
        private bool TryGetSurrogate(Type currentType, out Type surrogateType)
        {
            bool result = false;
            surrogateType = null;
            foreach (var entry in _surrogates)
            {
                if (!currentType.IsGenericType)
                {
                    result = entry.Key.FullName == currentType.FullName;
                    if (result)
                    {
                        surrogateType = entry.Value;
                        break;
                    }
                }
                else
                {
                    if (currentType.GetGenericTypeDefinition() == entry.Key)
                    {
                        result = true;
                        surrogateType = entry.Value.MakeGenericType(currentType.GetGenericArguments());
                        BuildGenerics(surrogateType);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Subtype tags start at 500 and count up per base type: the first subtype recorded under
        /// ZProtocolMessage gets 500, and the next gets 501.
        /// </summary>
        private int GenerateFieldNumber(HashSet<Type> entry)
        {
            var result = 500 + entry.Count;
            return result;
        }

        /// <summary>
        /// Builds the generic arguments of the type or, if the type is not generic, of its direct
        /// base. So a class derived from ZProtocolResponse&lt;ZSimpleAnsCode&gt; gets
        /// ZSimpleAnsCode built.
        /// </summary>
        private void BuildGenerics(Type type)
        {
            if (type.IsGenericType || (type.BaseType != null && type.BaseType.IsGenericType))
            {
                Type[] genericArgs = type.IsGenericType
                                         ? type.GetGenericArguments()
                                         : type.BaseType.GetGenericArguments();

                foreach (var genericType in genericArgs)
                {
                    TryBuild(genericType);
                }
            }
        }
    }
}
