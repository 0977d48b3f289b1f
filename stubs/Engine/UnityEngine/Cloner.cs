// Part of the engine stand-in: Object.Instantiate. A game object is cloned with its children and components; the
// serialized fields are copied, and references to objects inside the cloned tree point at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original._destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return CloneAsset(original);

			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
			{
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, pair.Value, map, 0);
			}

			Transform rt = root.transform;
			if (parent != null)
			{
				rt._parent = parent;
				parent._children.Add(rt);
				if (worldPositionStays && !position.HasValue)
				{
					rt.rotation = source.transform.rotation;
					rt.position = source.transform.position;
				}
			}
			if (position.HasValue)
			{
				rt.rotation = rotation ?? Quaternion.identity;
				rt.position = position.Value;
			}
			if (root.activeInHierarchy)
				Lifecycle.PropagateActive(root, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, true)
			{
				tag = source.tag,
				layer = source.layer,
				_activeSelf = source._activeSelf,
				_placeholderDepth = source._placeholderDepth,
			};
			map[source] = go;
			var st = (RectTransform)source.transform;
			var rt = (RectTransform)go.transform;
			rt._localPosition = st._localPosition;
			rt._localRotation = st._localRotation;
			rt._localScale = st._localScale;
			rt.anchorMin = st.anchorMin;
			rt.anchorMax = st.anchorMax;
			rt.pivot = st.pivot;
			rt.sizeDelta = st.sizeDelta;
			map[st] = rt;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				var clone = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b)
					((Behaviour)clone)._enabled = b._enabled;
				Lifecycle.Attach(go, clone);
				map[c] = clone;
			}
			foreach (Transform child in st._children)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform._parent = rt;
				rt._children.Add(childClone.transform);
			}
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object clone;
			if (original is Material material)
				clone = new Material(material);
			else
			{
				clone = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, clone, new Dictionary<Object, Object>(), 0);
			}
			clone.name = original.name + "(Clone)";
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int level)
		{
			foreach (FieldInfo f in Placeholders.SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, level));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int level)
		{
			switch (value)
			{
				case null:
					return null;
				case Object obj:
					return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
				case string _:
					return value;
				case UnityEventBase ev:
				{
					// As the prefab's persistent calls: a listener on a component of the cloned tree calls that
					// component's clone; the others are not copied.
					var copy = (UnityEventBase)Activator.CreateInstance(ev.GetType());
					foreach (Delegate d in ev._listeners.Where(d => d.Target is Object && map.ContainsKey((Object)d.Target)))
						copy._listeners.Add(Delegate.CreateDelegate(d.GetType(), map[(Object)d.Target], d.Method));
					return copy;
				}
				case Array array:
				{
					var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(CopyValue(array.GetValue(i), map, level + 1), i);
					return copy;
				}
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, level + 1));
				return copy;
			}
			// Nested serializable objects are copied here only while the depth is below 7. Deeper
			// ones are shared by reference. Unity's serializer goes down to depth 10.
			if (level < 7 && Placeholders.IsSerializableClass(type))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map, level + 1);
				// A serializable dictionary (the king's animations) keeps its entries.
				if (value is IDictionary dictionary)
					foreach (DictionaryEntry entry in dictionary)
						((IDictionary)copy)[entry.Key] = CopyValue(entry.Value, map, level + 1);
				return copy;
			}
			return value;
		}
	}
}
