/*
 * Finds the hero's next cell as its current cell plus the direction vector. If that position is
 * not a cell of the current room and the hero stands on a gate, the gate's side decides what
 * happens. A gate on the room's exit side continues the step from the next room's entrance cell,
 * and a gate on the entrance side continues from the previous room's exit cell. In every other
 * case the result is null.
 */
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Gameplay.Logic.Dungeon.Room.Object.Module
{
    public class ZSearchPathModuleHero : ZSearchPathModuleBase<ZHero, ZDirection>
    {
        public override ZRoomCellBase FindTargetCell(ZDirection direction)
        {
            ZVector3 nextStepPosition = FindNextStep(roomObject.transform.currentCell, direction);

            ZRoomCellBase roomCell = roomObject.currentRoom.GetCellByPosition(nextStepPosition);

            if (roomCell == null)
            {
                // Reached only when the step leaves the room; the gate type of the hero's own cell
                // decides which neighbouring room to cross into.
                ZRoomCellGate gate = roomObject.currentRoom.GetCellByPosition(roomObject.transform.positionInRoom) as ZRoomCellGate;

                bool isComplexSituation = false;
                if (gate != null)
                {
                    isComplexSituation = gate.borderType == gate.room.exit;
                    if (isComplexSituation)
                    {
                        ZRoom room = roomObject.currentRoom.dungeon.GetNextRoom(roomObject.currentRoomIndex);
                        nextStepPosition = FindNextStep(room.GetEnteranceCell(), direction);
                        roomCell = room.GetCellByPosition(nextStepPosition);
                    }
                    else
                    {
                        isComplexSituation = gate.borderType == gate.room.enterance;
                        if (isComplexSituation)
                        {
                            ZRoom room = roomObject.currentRoom.dungeon.GetPreviousRoom(roomObject.currentRoomIndex);
                            nextStepPosition = FindNextStep(room.GetExitCell(), direction);
                            roomCell = room.GetCellByPosition(nextStepPosition);
                        }
                    }
                }
            }

            return roomCell;
        }
        
        private ZVector3 FindNextStep(ZRoomCellBase cell, ZDirection direction)
        {
            return cell.roomPosition + ZVector3.VectorFromDirection(direction);
        }
    }
}
