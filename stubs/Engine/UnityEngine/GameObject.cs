// Stand-in for UnityEngine.GameObject: a named node of the object tree holding components.
// Every game object's transform is a RectTransform, so UI code that casts it finds one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroyOnLoad;
		internal int _placeholderDepth;
		readonly RectTransform _transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			_transform = new RectTransform();
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineLoop.Register(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag being set
		/// is not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// This stub always returns the active scene, while Unity returns the scene the object
		/// belongs to (a DontDestroyOnLoad object reports that special scene).
		/// </summary>
		public Scene scene
		{
			get { return SceneManager.GetActiveScene(); }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf)
					return false;
				Transform parent = _transform._parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		[Obsolete]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_destroyed || _activeSelf == value)
				return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
				Lifecycle.PropagateActive(this, now);
		}

		public bool CompareTag(string value)
		{
			return tag == value;
		}

		#region components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (_destroyed)
				throw new InvalidOperationException("AddComponent on destroyed game object " + name);
			if (typeof(Transform).IsAssignableFrom(componentType))
				return _transform;
			return Lifecycle.Add(this, componentType, true);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			return _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return Descendants(this, includeInactive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Descendants(this, includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			return Ancestors(includeInactive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			return Ancestors(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}

		IEnumerable<GameObject> Ancestors(bool includeInactive)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
					yield return t.gameObject;
			}
		}

		// Depth first, the object itself first; inactive branches skipped unless asked for.
		internal static IEnumerable<GameObject> Descendants(GameObject root, bool includeInactive)
		{
			if (!includeInactive && !root.activeInHierarchy)
				yield break;
			yield return root;
			foreach (Transform child in root._transform._children.ToArray())
			{
				foreach (GameObject go in Descendants(child.gameObject, includeInactive))
					yield return go;
			}
		}

		#endregion

		#region find

		// Finds an active game object by name, or by a path of names ("a/b/c"; a leading '/' means a root object).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go._transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t._parent;
					if (t == null || t.name != parts[i])
					{
						match = false;
						break;
					}
				}
				if (match && (!rooted || t._parent == null))
					return go;
			}
			return null;
		}

		#endregion

		internal override void OnDestroyInternal()
		{
			base.OnDestroyInternal();
			EngineLoop.Unregister(this);
		}
	}
}
