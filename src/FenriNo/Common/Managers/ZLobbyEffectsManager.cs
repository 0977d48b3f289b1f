/*
 * Holds back chest-stars-added events that arrive while the lobby cannot show them. The handler
 * keeps only the newest such event in a file-backed holder when lobby_screen is not shown or a
 * popup is open, and empties the holder otherwise. The holder is cleared on load, so nothing
 * stored earlier carries over.
 */
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.Gameplay.Controller;
using FenriNo.Skeleton.Events;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Common.Managers
{
    public class ZLobbyEffectsManager : JalriNor.Skeleton.ZNewGlob<ZLobbyEffectsManager>,
        FenriNo.Skeleton.Events.ZIEventHandler<FenriNo.AppLogic.Chest.Common.Profile.ZProfileEventChestStarsAdded>,
        FenriNo.Skeleton.Messages.ZIMessageHandler<FenriNo.AppLogic.Chest.Common.Profile.ZProfileEventChestStarsAdded>
    {
        private FenriNo.Skeleton.Events.ZIEventHolder<FenriNo.Skeleton.Events.ZIEvent> _eventHolderChestMachine;

        //  ZNewGlob
        protected override void DoLoad()
        {
            // The storage is named after ZUiChestSlotWidget's full type name, not this class.
            _eventHolderChestMachine = new FenriNo.Common.Messaging.ZFileEventStorage<FenriNo.Skeleton.Events.ZIEvent>(typeof(FenriNo.AppLogic.Chest.Client.Ui.ZUiChestSlotWidget).FullName);
            _eventHolderChestMachine.Clear();
            FenriNo.Common.Messaging.ZEventBus.GetBus(FenriNo.Common.Messaging.ZBusTag.appLogic).RegisterHandler<FenriNo.AppLogic.Chest.Common.Profile.ZProfileEventChestStarsAdded>(this);
        }

        protected override void DoUnload()
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus(FenriNo.Common.Messaging.ZBusTag.appLogic).UnRegisterHandler<FenriNo.AppLogic.Chest.Common.Profile.ZProfileEventChestStarsAdded>(this);
        }

        public void Handle(FenriNo.AppLogic.Chest.Common.Profile.ZProfileEventChestStarsAdded eventSlotsUpdated)
        {
            // Clearing first means the holder keeps at most one event, and an event arriving while
            // the lobby is visible with no popup leaves it empty.
            _eventHolderChestMachine.Clear();
            if (!JalriNor.Skeleton.ZNewGlob<JalriNor.Global.ZUiManager>.instance.IsScreenShown("lobby_screen") || JalriNor.Skeleton.ZNewGlob<JalriNor.Global.ZUiManager>.instance.isPopupShown)
            {
                _eventHolderChestMachine.Add(eventSlotsUpdated);
            }
        }
    }
}
