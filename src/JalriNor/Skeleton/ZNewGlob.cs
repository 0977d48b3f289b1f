using UnityEngine;

namespace JalriNor.Skeleton
{
	/// <summary>
	/// Singleton of a component. instance hands out the live T: the one already set, else one found
	/// among the live objects, else a new game object named after T holding a new T. DoLoad runs
	/// when the object wakes and DoUnload when it is destroyed. A destroyed instance compares equal
	/// to null, so the next read of instance makes a fresh one.
	/// </summary>
	public abstract class ZNewGlob<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		private static bool _isApplicationQuitting;

		private bool _isLoaded;

		public static T instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						// AddComponent wakes the new component at once, so DoLoad has run when this
						// returns.
						// A singleton made on demand belongs to no scene, so loading another scene keeps it.
						var holder = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(holder);
						_instance = holder.AddComponent<T>();
					}
				}

				return _instance;
			}
		}

		/// <summary>
		/// Whether instance may be used: false once the application quits, so code run while the
		/// objects are torn down does not make a new singleton.
		/// </summary>
		public static bool isAvailable
		{
			get { return !_isApplicationQuitting; }
		}

		protected virtual void Awake()
		{
			_isApplicationQuitting = false;
			if (_instance == null)
			{
				_instance = this as T;
			}

			if (!_isLoaded)
			{
				_isLoaded = true;
				DoLoad();
			}
		}

		protected virtual void OnApplicationQuit()
		{
			_isApplicationQuitting = true;
		}

		protected virtual void OnDestroy()
		{
			if (_isLoaded)
			{
				_isLoaded = false;
				DoUnload();
			}

			if (ReferenceEquals(_instance, this))
			{
				_instance = null;
			}
		}

		protected virtual void DoLoad()
		{
		}

		protected virtual void DoUnload()
		{
		}
	}
}
