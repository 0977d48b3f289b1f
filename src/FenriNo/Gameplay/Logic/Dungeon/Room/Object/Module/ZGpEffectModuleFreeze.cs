/*
 * Freezes its owner by deactivating it on attach, then counts down once per Update, emitting a
 * frozen-state-changed event each time. When the counter falls below zero, it emits a defrost
 * event, reactivates the owner and removes itself. Example: waitSteps 3 goes 3→2→1→0→-1, so the
 * owner thaws on the fourth Update.
 */
using FenriNo.Gameplay.Common.Events.Room.Object.Effects;
using FenriNo.Gameplay.Logic.Core;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{

    public class ZGpEffectModuleFreeze : ZRoomObjectModuleBase<ZRoomObject>
    {
        public static int FREEZE_STEPS = 3;
        private int step;

        public ZGpEffectModuleFreeze(int waitSteps) : base()
        {
            step = waitSteps;
        }

        protected override void DoAttach(ZRoomObject roomObject)
        {
            roomObject.isActive = false;
        }

        public void Update(ref ZTurnContext turnContext)
        {
            int newState = step - 1;
            // The event is built with the room index read through the owner's current cell, so the
            // owner must still be in a cell.
            var eventFreezeStateChanged = new ZGpEventRoomObjectFrozenStateChanged { oldState = step, newState = newState, objectId = roomObject.id, roomIndex = roomObject.transform.currentCell.room.index};
            turnContext.AddGpEvents(eventFreezeStateChanged);
            step = newState;
            if(step < 0)
            {
                var eventDefrosted = new ZGpEventRoomObjectDefrosted { objectId = roomObject.id, roomIndex = roomObject.transform.currentCell.room.index };
                turnContext.AddGpEvents(eventDefrosted);
                roomObject.isActive = true;
                // Removal comes last, after both events and the reactivation have used roomObject.
                roomObject.RemoveComponent(this);
            }
        }

	}

}
