// Part of the engine stand-in: what a prefab or scene would have filled in. When the stand-in creates a component,
// each serialized field (public, or [SerializeField]) that is still empty gets what the engine's deserialisation would
// leave there: a reference to a component or game object gets a blank placeholder (a new child game object named
// after the field, holding a component of the field's type), lists and arrays become empty, strings "", and
// serializable classes a new instance. Placeholders of placeholders stop at MaxDepth.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		internal const int MaxDepth = 3;

		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		// The serialized fields of a type and its bases, down to (not including) the engine's base classes.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (_fields)
			{
				if (_fields.TryGetValue(type, out FieldInfo[] found))
					return found;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
					&& t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (IsSerialized(f))
							list.Add(f);
					}
				}
				found = list.ToArray();
				_fields[type] = found;
				return found;
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
				return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		internal static bool IsSerializableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
				&& type.Assembly != typeof(object).Assembly && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		internal static void Fill(Component c)
		{
			int depth = c.gameObject._placeholderDepth;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null)
					continue;
				Type type = f.FieldType;
				if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
					&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour)))
				{
					if (depth >= MaxDepth || c._destroyed)
						continue;
					f.SetValue(c, Create(c, f.Name, type, depth + 1));
				}
				else
				{
					object value = EmptyValue(type, 0);
					if (value != null)
						f.SetValue(c, value);
				}
			}
		}

		static object Create(Component owner, string name, Type type, int depth)
		{
			var go = new GameObject(name, true) { _placeholderDepth = depth };
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject))
				return go;
			if (typeof(Transform).IsAssignableFrom(type))
				return go.transform;
			return Lifecycle.Add(go, type, true);
		}

		// Fills the empty strings, lists, arrays and serializable classes of a ScriptableObject or serializable class.
		internal static void InitSerializedValues(object target, int level = 0)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null)
					continue;
				object value = EmptyValue(f.FieldType, level);
				if (value != null)
					f.SetValue(target, value);
			}
		}

		static object EmptyValue(Type type, int level)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray && type.GetArrayRank() == 1)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (level < 7 && IsSerializableClass(type))
			{
				object value = Activator.CreateInstance(type, true);
				InitSerializedValues(value, level + 1);
				return value;
			}
			return null;
		}
	}
}
