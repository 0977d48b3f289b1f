// Stand-in for UnityEngine.SceneManagement: scenes are not written, so a load completes at once. Loading a scene
// alone (LoadSceneMode.Single) destroys the root objects not kept by DontDestroyOnLoad; an additive load keeps them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public struct Scene : IEquatable<Scene>
	{
		internal int _handle;
		internal string _name;

		public string name { get { return _name; } }
		public string path { get { return _name; } }
		public int buildIndex { get { return _handle - 1; } }
		public int handle { get { return _handle; } }
		public bool isLoaded { get { return _handle != 0; } }
		public bool IsValid() { return _handle != 0; }

		public static bool operator ==(Scene a, Scene b) { return a._handle == b._handle; }
		public static bool operator !=(Scene a, Scene b) { return a._handle != b._handle; }
		public bool Equals(Scene other) { return _handle == other._handle; }
		public override bool Equals(object other) { return other is Scene s && Equals(s); }
		public override int GetHashCode() { return _handle; }
	}

	public static class SceneManager
	{
		static readonly List<Scene> _loaded = new List<Scene>();
		static Scene _active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount
		{
			get { return Loaded.Count; }
		}

		static List<Scene> Loaded
		{
			get
			{
				if (_loaded.Count == 0)
				{
					_active = new Scene { _handle = 1, _name = "main" };
					_loaded.Add(_active);
				}
				return _loaded;
			}
		}

		public static Scene GetActiveScene()
		{
			return Loaded.Count > 0 ? _active : default(Scene);
		}

		public static Scene GetSceneAt(int index)
		{
			return Loaded[index];
		}

		public static Scene GetSceneByName(string name)
		{
			return Loaded.FirstOrDefault(s => s.name == name);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!Loaded.Contains(scene))
				return false;
			Scene previous = _active;
			_active = scene;
			activeSceneChanged?.Invoke(previous, scene);
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Load(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Load(sceneName, mode);
			var op = new AsyncOperation();
			op.isDone = true;
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			Scene scene = GetSceneByName(sceneName);
			if (scene.IsValid())
			{
				_loaded.Remove(scene);
				sceneUnloaded?.Invoke(scene);
			}
			var op = new AsyncOperation();
			op.isDone = true;
			return op;
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			List<Scene> loaded = Loaded;
			if (mode == LoadSceneMode.Single)
			{
				EngineLoop.UnloadSceneObjects();
				foreach (Scene old in loaded.ToArray())
					sceneUnloaded?.Invoke(old);
				loaded.Clear();
			}
			var scene = new Scene { _handle = loaded.Select(s => s._handle).DefaultIfEmpty(0).Max() + 1, _name = sceneName };
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single)
				_active = scene;
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void ResetState()
		{
			_loaded.Clear();
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
		}
	}
}
