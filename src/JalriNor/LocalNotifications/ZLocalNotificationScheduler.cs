using UnityEngine;

namespace JalriNor.LocalNotifications
{
	/// <summary>
	/// Base of the game's local notification scheduler: it schedules from DoBegin, when it starts,
	/// to DoEnd, when it is destroyed.
	/// </summary>
	public abstract class ZLocalNotificationScheduler : MonoBehaviour
	{
		private bool _isBegan;

		protected virtual void Start()
		{
			_isBegan = true;
			DoBegin();
		}

		protected virtual void OnDestroy()
		{
			if (_isBegan)
			{
				_isBegan = false;
				DoEnd();
			}
		}

		protected abstract void DoBegin();

		protected abstract void DoEnd();
	}
}
