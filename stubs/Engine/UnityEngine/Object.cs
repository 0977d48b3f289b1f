// Stand-in for UnityEngine.Object: the base of every engine object (game objects, components, assets).
// A destroyed object compares equal to null and converts to false, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int _nextInstanceId = 1;

		internal readonly int _instanceId;
		internal bool _destroyed;
		internal bool _destroyPending;
		string _name = "";

		public Object()
		{
			_instanceId = _nextInstanceId++;
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value ?? ""; }
		}

		/// <summary>
		/// IDs here count up from 1 for every object, while Unity gives objects created at runtime
		/// negative IDs.
		/// </summary>
		public int GetInstanceID()
		{
			return _instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			// By reference (a destroyed object also equals null), so collections tell objects apart.
			if (other is Object o)
				return ReferenceEquals(this, o);
			return other == null && !IsAlive(this);
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o._destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = IsAlive(a), aliveB = IsAlive(b);
			if (!aliveA && !aliveB)
				return true;
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return !aliveA && !aliveB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		#region instantiate

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Cloner.Clone(original, parent, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, true, position, rotation);
		}

		#endregion

		#region destroy

		// Destroys the object at the end of the current frame (or after t seconds of the loop's clock).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsAlive(obj))
				return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored and any live object is destroyed, while Unity refuses
		/// to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!IsAlive(obj))
				return;
			EngineLoop.DestroyNow(obj);
		}

		/// <summary>
		/// For a child object this stub marks its root, while Unity honours DontDestroyOnLoad only
		/// for root objects and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		// Called when the object is destroyed; game objects and components tear themselves down.
		internal virtual void OnDestroyInternal()
		{
			_destroyed = true;
		}

		#endregion

		#region find

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		// Only objects in an active hierarchy, as in the engine.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go._components)
				{
					if (type.IsInstanceOfType(c) && !c._destroyed && (!(c is Behaviour b) || b.enabled))
						found.Add(c);
				}
			}
			return found.ToArray();
		}

		#endregion
	}
}
