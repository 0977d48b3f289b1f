// Stand-in for UnityEngine.SceneManagement: scenes are not written, so a load completes at once. Loading a scene
// alone (LoadSceneMode.Single) destroys the root objects not kept by DontDestroyOnLoad; an additive load keeps them.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public struct Scene
	{
		internal string _name;

		public string name
		{
			get { return _name; }
		}
	}

	public static class SceneManager
	{
		const string FirstScene = "main";
		static Scene _active = new Scene { _name = FirstScene };

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return _active;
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

		static void Load(string sceneName, LoadSceneMode mode)
		{
			var scene = new Scene { _name = sceneName };
			if (mode == LoadSceneMode.Single)
			{
				EngineLoop.UnloadSceneObjects();
				_active = scene;
			}
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void ResetState()
		{
			_active = new Scene { _name = FirstScene };
			sceneLoaded = null;
		}
	}
}
