/*
 * Drives the door visuals of one room in gate-style exploration. On init it looks up this room's
 * entrance and exit border types by the room's dungeon index, and for each one picks the first
 * gate cell of the room with that border type. It then listens on the "gameplay" bus for gate
 * opened and closed events. Events for other rooms are ignored; for this room the event's border
 * type is routed to the entrance or exit controller. Dispose removes the same two handlers that
 * DoInit registers.
 */
using System.Linq;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Dungeon.Room;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Mode;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZExploreModeGateRoomModule : ZExploreModeRoomModule<ZExploreModeGateSettings>, 
	FenriNo.Skeleton.Events.ZIEventHandler<ZGpEventGateOpened>, 
	FenriNo.Skeleton.Events.ZIEventHandler<ZGpEventGateClosed>
	{
		#region Exposed Members
	
		/// <summary>
		/// Null when the settings give no entrance for this room's index, or before DoInit has run;
		/// the same holds for exit below.
		/// </summary>
		public ZRoomCellGateViewController entrance {
			get {
				return(_entranceViewController);
			}
		}
		
		public ZRoomCellGateViewController exit {
			get {
				return(_exitViewController);
			}
		}
		
		#endregion
		
		#region ZExploreModeRoomModule<ZExploreModeGateSettings> implementation
		
		protected override void DoInit()
		{
			// A room index missing from the dictionary yields null, so that side has no door and
			// its open and close events are ignored.
			_entranceType = _exploreModeSettings.roomsEntrances.ContainsKey(_roomViewController.indexInDungeon)
				? (ZBorderType?)_exploreModeSettings.roomsEntrances[_roomViewController.indexInDungeon] : null;

			_exitType = _exploreModeSettings.roomsExits.ContainsKey(_roomViewController.indexInDungeon)
				? (ZBorderType?)_exploreModeSettings.roomsExits[_roomViewController.indexInDungeon] : null;

			if (_entranceType. HasValue) {
			
				// First throws if no gate cell in the room has the matching border type, so the
				// settings and the room layout must agree.
				_entranceViewController = _roomViewController
					.GetCells<ZRoomCellGateViewController>()
						.First(x => x.settings.borderType == _entranceType.Value);
			}
			
			if (_exitType. HasValue) {
				
				_exitViewController = _roomViewController
					.GetCells<ZRoomCellGateViewController>()
						.First(x => x.settings.borderType == _exitType.Value);
			}
			
			// handlers

			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGateOpened>(this);
			
			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventGateClosed>(this);
		}
		
		#endregion
		
		#region IDisposable implementation
		
		public override void Dispose()
		{
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGateOpened>(this);
			
			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventGateClosed>(this);
		}
		
		#endregion
		
		#region Private Methods
		
		private void OpenDoor(ZBorderType type)
		{
			// Comparing with a null nullable is false, so a missing side never matches. The
			// entrance is checked first, so if both sides share a border type only the entrance
			// opens.
			if (type == _entranceType) {
			
				_entranceViewController.Open();
			
				return;
			}

			// A border type that matches neither side falls through and does nothing.
			if (type == _exitType) {

				_exitViewController.Open();

				return;
			}
		}

		private void CloseDoor(ZBorderType type)
		{
			if (type == _entranceType) {
				
				_entranceViewController.Close();
				
				return;
			}
			
			if (type == _exitType) {
				
				_exitViewController.Close();
				
				return;
			}
		}

		#endregion

		#region Private Members

		private ZRoomCellGateViewController _entranceViewController;
		private ZRoomCellGateViewController _exitViewController;

		private ZBorderType? _entranceType;
		private ZBorderType? _exitType;

		#endregion

		#region ZIMessageHandler<ZGpEventGateOpened> implementation

		public void Handle(ZGpEventGateOpened message)
		{
			// Every room's module receives every event on the shared bus, so each one filters by
			// its own dungeon index.
			if (message.roomIndex == _roomViewController.indexInDungeon) {
			
				OpenDoor(message.borderType);
			}
		}
		
		#endregion

		#region ZIMessageHandler<ZGpEventGateClosed> implementation

		public void Handle(ZGpEventGateClosed message)
		{
			if (message.roomIndex == _roomViewController.indexInDungeon) {
				
				CloseDoor(message.borderType);
			}
		}

		#endregion
	}
}
