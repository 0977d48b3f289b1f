// Part of the engine stand-in: adds components and calls the MonoBehaviour messages when objects are
// created, activated, deactivated, enabled, disabled and destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static Component Add(GameObject go, Type type, bool fillPlaceholders)
		{
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
				throw new ArgumentException("Can't add component of type " + type);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (required != null && !required.IsAbstract && go.GetComponent(required) == null)
						go.AddComponent(required);
				}
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			// When fillPlaceholders is set, each empty serialized reference field gets a new
			// placeholder child object. Unity's AddComponent creates no objects for such fields
			// and leaves them null.
			if (fillPlaceholders)
				Placeholders.Fill(c);
			if (c is MonoBehaviour mb && go.activeInHierarchy && !mb._destroyed)
			{
				Awake(mb);
				if (mb._enabled && !mb._destroyed && go.activeInHierarchy && !mb._enableCalled)
					Enable(mb);
			}
			return c;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c._gameObject = go;
			go._components.Add(c);
			if (c is MonoBehaviour mb)
				EngineLoop.Register(mb);
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb._awoken)
				return;
			mb._awoken = true;
			Messages.Call(mb, "Awake");
		}

		internal static void Enable(MonoBehaviour mb)
		{
			mb._enableCalled = true;
			Messages.Call(mb, "OnEnable");
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb._enableCalled)
				return;
			mb._enableCalled = false;
			Messages.Call(mb, "OnDisable");
		}

		// go's activeInHierarchy has just become `active`: tell its components and those of its active children.
		internal static void PropagateActive(GameObject go, bool active)
		{
			if (go._destroyed || go.activeInHierarchy != active)
				return;
			foreach (Component c in go._components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb._destroyed)
					continue;
				if (active)
				{
					if (!go.activeInHierarchy)
						return;
					Awake(mb);
					if (mb._enabled && !mb._destroyed && go.activeInHierarchy && !mb._enableCalled)
						Enable(mb);
				}
				else
				{
					Disable(mb);
					Coroutines.StopAll(mb);
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
			{
				if (child.gameObject._activeSelf)
					PropagateActive(child.gameObject, active);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb._destroyed || !mb._awoken || !mb.gameObject.activeInHierarchy)
				return;
			if (mb._enabled && !mb._enableCalled)
				Enable(mb);
			else if (!mb._enabled)
				Disable(mb);
		}

		internal static void Destroy(Object obj)
		{
			if (obj._destroyed)
				return;
			// Destroying a Transform here destroys its whole game object and that object's
			// children. Unity instead refuses to destroy a Transform, logs an error and leaves the
			// object in place.
			if (obj is GameObject go)
				DestroyTree(go);
			else if (obj is Transform t)
				DestroyTree(t.gameObject);
			else if (obj is Component c)
				DestroyComponent(c);
			else
				obj.OnDestroyInternal();
		}

		static void DestroyTree(GameObject root)
		{
			List<GameObject> all = GameObject.Descendants(root, true).ToList();
			foreach (GameObject go in all)
			{
				foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
					Disable(mb);
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components.ToArray())
					TearDown(c);
			}
			Transform parent = root.transform._parent;
			if (parent != null)
				parent._children.Remove(root.transform);
			root.transform._parent = null;
			foreach (GameObject go in all)
				go.OnDestroyInternal();
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
				Disable(mb);
			TearDown(c);
			c._gameObject?._components.Remove(c);
		}

		static void TearDown(Component c)
		{
			if (c._destroyed)
				return;
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				if (mb._awoken)
					Messages.Call(mb, "OnDestroy");
				EngineLoop.Unregister(mb);
			}
			c.OnDestroyInternal();
		}
	}

	// Finds and calls the messages of a MonoBehaviour by name (public or private, declared on its class or a base).
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			lock (_cache)
			{
				if (_cache.TryGetValue((type, name), out MethodInfo found))
					return found;
				MethodInfo method = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && method == null; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						.OrderBy(m => m.GetParameters().Length)
						.FirstOrDefault();
				}
				_cache[(type, name)] = method;
				return method;
			}
		}

		// Calls a parameterless message on an object that is no MonoBehaviour (a ScriptableObject).
		internal static void CallPlain(object target, string name)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null || method.GetParameters().Length != 0)
				return;
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static bool Has(MonoBehaviour mb, string name)
		{
			return Find(mb.GetType(), name) != null;
		}

		// Calls a message; a Start that returns IEnumerator runs as a coroutine. Exceptions are logged, as in the engine.
		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo method = Find(mb.GetType(), name);
			if (method == null || method.GetParameters().Length != 0)
				return;
			object result = Run(mb, method, null);
			if (result is System.Collections.IEnumerator routine && name == "Start" && !mb._destroyed)
				Coroutines.Start(mb, routine, null);
		}

		internal static object InvokeForResult(MonoBehaviour mb, string name, object value)
		{
			MethodInfo method = Find(mb.GetType(), name);
			if (method == null)
				return null;
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return Run(mb, method, args);
		}

		static object Run(MonoBehaviour mb, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
				return null;
			}
		}
	}
}
