namespace JalriNor.Skeleton
{
	using UnityEngine;

	/// <summary>
	/// A script that allows no second copy of itself: the first one awake is the instance, and a
	/// later copy removes itself. Unlike ZNewGlob it is never created on demand; it lives where the
	/// scene puts it.
	/// </summary>
	public abstract class ZScriptEgoist<T> : MonoBehaviour where T : ZScriptEgoist<T>
	{
		public static T instance { get; private set; }

		protected virtual void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(this);
			}
			else
			{
				instance = (T)this;
			}
		}

		protected virtual void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
