/*
 * Base classes for room objects built from settings. The non-generic class lets the room store and
 * initialise any object through one settings type. The generic Init places the object at the
 * settings' room position, keeps the settings cast to their concrete type and then passes them to
 * DoInit. Any exception, including a failed cast, propagates to the caller.
 */
using System;
using FenriNo.Common.Utils;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Core;

namespace FenriNo.Gameplay.View.Dungeon
{
	public abstract class ZRoomObjectBaseViewController : ZRoomItemViewController<ZRoomObjectBaseSettings>
	{
		#region Internal Methods

		public abstract override void Init(ZRoomObjectBaseSettings settings);

		#endregion
	}

	public abstract class ZRoomObjectBaseViewController<TSettings> : ZRoomObjectBaseViewController
		where TSettings : ZRoomObjectBaseSettings
	{
		#region Internal Types

		public TSettings settings {
			get {
				return(_settings);
			}
		}

		#endregion

		#region Exposed Members

		#endregion

		#region Unity API

		#endregion

		#region ZRoomItemViewController implementation

		public override void Init(ZRoomObjectBaseSettings settings)
		{
			try {

				// The position is set before the cast, so settings of the wrong type still move
				// the object before InvalidCastException is thrown.
				position = settings.positionInRoom;

				_settings = (TSettings)settings;
			
				DoInit((TSettings)settings);

			} catch(Exception) {
				throw;
			}
		}

		#endregion

		#region Internal Methods

		#endregion

		#region Protected Members

		protected virtual void DoInit(TSettings settings)
		{
			
		}

		#endregion

		#region Private Members

		private TSettings _settings;

		#endregion

		#region ZRoomItemViewController implementation [implemented abstract members]

		#endregion
	}
}
