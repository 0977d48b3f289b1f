/*
 * Shows a thorn trap obstacle as two child objects, one for the on state and one for the off
 * state, and keeps only the current state's child enabled. Init names the object after its room
 * position, maps each state to its child and starts in Off. While the item is active, it listens
 * on the "gameplay" bus for state-change events and applies those addressed to its room index and
 * object id. Deactivating or disposing removes that handler.
 */
using System.Collections.Generic;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Obstacle;
using FenriNo.Gameplay.View.Ext;
using FenriNo.Settings.Dungeon;
using UnityEngine;
using FenriNo.Common.Utils;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Core;
using FenriNo.Settings.Mode;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZObstacleThornTrapViewController : ZObstacleBaseViewController<ZObstacleThornTrapSettings>
	,ZIEventHandler<ZGpEventObstacleThornTrapStateChanged>
	{
		#region Internal Types

		#endregion

		#region Exposed Members



		#endregion

		#region Unity API

		#endregion

		#region ZRoomItemViewController implementation

		protected override void DoInit(ZObstacleThornTrapSettings settings)
		{
			gameObject.name = string.Format("thorn_trap_{0}", settings.positionInRoom);

			// The map has to be filled before the state setter runs, because the setter iterates
			// it.
			_stateGameObjects = new Dictionary<ZThornTrapState, GameObject>();
			_stateGameObjects[ZThornTrapState.On] = _onStateGameObject;
			_stateGameObjects[ZThornTrapState.Off] = _offStateGameObject;

			state = ZThornTrapState.Off;
		}

		protected override void DoSetActivity()
		{
			base.DoSetActivity();

			if (isActive) {
				
				ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventObstacleThornTrapStateChanged>(this);

			} else {
				
				ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleThornTrapStateChanged>(this);
			}

		}

		protected override void DoDispose()
		{
			base.DoDispose();

			// The handler is removed here too, because disposal can happen while the item is still
			// active.
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventObstacleThornTrapStateChanged>(this);

			_stateGameObjects.Clear();
		}

		#endregion

		#region Internal Methods

		public ZThornTrapState state {

			get {
				return (_state);
			}

			set {

				_state = value;

				// A state with no entry in the map leaves every child disabled.
				foreach (var pair in _stateGameObjects) {

					if (pair.Key == _state) {

						pair.Value.SetActive(true);
					
					} else {

						pair.Value.SetActive(false);
					}
				}
			}
		}

		#endregion

		#region Protected Members

		#endregion

		#region Private Members

		[SerializeField]
		private GameObject _onStateGameObject;

		[SerializeField]
		private GameObject _offStateGameObject;

		private ZThornTrapState _state;

		private Dictionary<ZThornTrapState, GameObject> _stateGameObjects;


		#endregion

		#region ZIMessageHandler<ZGpEventObstacleThornTrapStateChanged> implementation

		public void Handle(ZGpEventObstacleThornTrapStateChanged message)
		{

			// Both the room index and the object id must match, because the bus is shared by all
			// rooms and one room can hold several traps.
			if (message.roomIndex == _roomViewController.indexInDungeon && message.objectId == settings.id) {

				state = message.thornTrapState;
			}
		}

		#endregion
	}
}
