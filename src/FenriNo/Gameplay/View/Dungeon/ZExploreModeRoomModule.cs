/*
 * Base classes for the per-room exploration-mode modules that are added to a room's GameObject.
 * The non-generic base lets the room hold any module without knowing its settings type. The
 * generic Init casts the settings and fetches the sibling room controller before calling DoInit,
 * so subclasses can rely on both being set there.
 */
using System;
using UnityEngine;
using FenriNo.Settings.Mode;

namespace FenriNo.Gameplay.View.Dungeon
{
	/// <summary>
	/// RequireComponent ensures the GameObject has the room controller that Init fetches with
	/// GetComponent.
	/// </summary>
	[RequireComponent(typeof(ZRoomViewController))]
	public abstract class ZExploreModeRoomModule : MonoBehaviour, IDisposable
	{
		#region Internal Methods

		public abstract void Dispose();

		public abstract void Init(ZIExploreModeSettings exploreModeSettings);

		#endregion

		#region Protected Members

		protected ZRoomViewController _roomViewController;

		protected virtual void DoInit()
		{
				
		}

		#endregion
	}

	public abstract class ZExploreModeRoomModule<TExploreModeSettings> : ZExploreModeRoomModule
		where TExploreModeSettings : ZIExploreModeSettings
	{
		#region Internal Methods

		public override void Init(ZIExploreModeSettings exploreModeSettings)
		{
			// A direct cast, so settings of another mode throw InvalidCastException.
			_exploreModeSettings = (TExploreModeSettings)exploreModeSettings;

			_roomViewController = GetComponent<ZRoomViewController>();
			
			DoInit();
		}

		#endregion
		
		#region Protected Members
		
		#endregion
		
		#region Protected Members

		protected TExploreModeSettings _exploreModeSettings;

		#endregion
	}
}
