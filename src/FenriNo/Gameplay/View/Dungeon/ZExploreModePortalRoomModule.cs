/*
 * Handles portal-style exploration for one room. It exposes the start position configured for this
 * room's dungeon index. When the hero is transferred out of this room, it hides and deactivates
 * the room's first portal object. It registers for the transfer event on the "gameplay" bus in
 * DoInit and unregisters in Dispose.
 */
using System.Linq;
using FenriNo.Common.Messaging;
using FenriNo.Common.Utils;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Settings.Core;
using FenriNo.Settings.Mode;

namespace FenriNo.Gameplay.View.Dungeon
{
	public class ZExploreModePortalRoomModule : ZExploreModeRoomModule<ZExploreModePortalSettings>,
	FenriNo.Skeleton.Events.ZIEventHandler<ZGpEventHeroRoomTransfered>
	{
		#region Exposed Members
		
		public ZVector3 startPosition {
			get {
				// The dictionary indexer throws if the settings hold no start position for this
				// room's index.
				return(_exploreModeSettings.roomsStartPositions[_roomViewController.indexInDungeon]);
			}
		}

		#endregion

		#region ZExploreModeRoomModule<ZExploreModePortalSettings> implementation
		
		protected override void DoInit()
		{

			ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHeroRoomTransfered>(this);
		}
		
		#endregion
		
		#region IDisposable implementation
		
		public override void Dispose()
		{

			ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroRoomTransfered>(this);
		}
		
		#endregion

		#region Private Members

		private ZPortalViewController _portalViewController;

		#endregion

		#region ZIMessageHandler<ZGpEventHeroRoomTransfered> implementation

		public void Handle(ZGpEventHeroRoomTransfered message)
		{
			// The portal is looked up when the event arrives, so a portal added after init, for
			// example through a generated-object event, is still found.
			if (message.fromRoomIndex == _roomViewController.indexInDungeon) {

				_portalViewController = 
					_roomViewController.GetObjects<ZPortalViewController>().FirstOrDefault();

				if (_portalViewController != null) {
					
					_portalViewController.isVisible = false;

					// Deactivating also unsubscribes its click forwarding in the base
					// DoSetActivity.
					_portalViewController.isActive = false;
				}
			}
		}

		#endregion
	}
}
