/*
 * Extension methods that read and rewrite a room's cell list and object list. Cell lookups scan
 * the cells by position or by gate border, and FindCommonCells uses them to find where two rooms'
 * gates line up, walking both grids in step. ApplyMode picks a converter from a table filled once
 * in the static constructor, keyed by the explore mode's full type name, and runs it on a clone of
 * the room; both converters replace gate cells with fire towers. ApplyGrades and GetDescription
 * walk the room objects, either grading monsters from the dungeon's exploration data or counting
 * monsters and obstacles by type.
 */
using System;
using System.Collections.Generic;

using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;

using FenriNo.Settings.Mode;

using FenriNo.Common.Settings.Gameplay;

namespace FenriNo.Settings.Ext.Gameplay.Dungeon.Room
{
    public static class ZRoomSettingsExt
    {
        /// <summary>
        /// Maps an explore mode's full runtime type name to the routine that rewrites a room for
        /// that mode. Lookup uses the exact runtime type, so a subclass of a registered mode finds
        /// no entry and ApplyMode leaves the room alone.
        /// </summary>
        private static Dictionary<string, Action<ZRoomSettings, ZDungeonSettings, ZIExploreModeSettings>> _modeConvertors;
        static ZRoomSettingsExt()
        {
            // Filled once here and only read afterwards. Supporting another mode means registering
            // its full type name with a routine that takes the room, the dungeon and the mode.
            _modeConvertors = new Dictionary<string, Action<ZRoomSettings, ZDungeonSettings, ZIExploreModeSettings>>();
            _modeConvertors[typeof(ZExploreModeGateSettings).FullName] = ApplyGateMode;
            _modeConvertors[typeof(ZExploreModePortalSettings).FullName] = ApplyPortalMode;
        }

        public static ZVector3 GetStartPosition(this ZRoomSettings roomSettings) 
        {
            // The result is used directly as a list index, so the room needs at least one start
            // position for this to return a value.
            int index = ZRandomUtility.Range(0, roomSettings.startPositions.Count);
            return roomSettings.startPositions[index];
        }

        public static ZRoomCellGateSettings GetGate(this ZRoomSettings roomSettings, ZBorderType borderType)
        {
            // Returns the first gate cell whose border matches, or null when the room has no gate
            // on that border.
            return roomSettings.cells.Find(x =>
            {
                return x is ZRoomCellGateSettings && ((ZRoomCellGateSettings)x).borderType == borderType;
            }) as ZRoomCellGateSettings;
        }

        public static ZRoomCellBaseSettings GetCell(this ZRoomSettings roomSettings, ZVector3 position)
        {
            // Compares positions with ZVector3.Equals and returns the first match, or null when no
            // cell sits at that position.
            return roomSettings.cells.Find(cell => cell.positionInRoom.Equals(position)) as ZRoomCellBaseSettings;
        }

        public static void DeleteCell(this ZRoomSettings roomSettings, ZVector3 position)
        {
            // Only the first cell found at the position is removed; when none is there the list is
            // left as it is.
            var index = roomSettings.cells.FindIndex(cell => cell.positionInRoom.Equals(position));
            if (index >= 0) 
            {
                roomSettings.cells.RemoveAt(index);
            }
        }

        public static void SetCell(this ZRoomSettings roomSettings, ZRoomCellBaseSettings cell) 
        {
            // Replaces by position: an existing cell at the same spot is removed first so the new
            // cell takes its place, but the new cell is appended at the end, so the list order
            // changes.
            var cellInRoom = GetCell(roomSettings, cell.positionInRoom);
            if (cellInRoom != null)
            {
                roomSettings.cells.Remove(cellInRoom);
            }
            roomSettings.cells.Add(cell);
        }

        public static List<ZRoomCellBaseSettings> FindCommonCells(this ZRoomSettings roomSettings, ZRoomSettings otherRoomSettings, ZBorderType roomExitType, ZBorderType otherRoomEnteranceType) 
        {
            var result = new List<ZRoomCellBaseSettings>();
        
            var exitRoomCell = roomSettings.GetGate(roomExitType);
            var entranceOtherRoomCell = otherRoomSettings.GetGate(otherRoomEnteranceType);
            // The exit gate is always the first element, even when it is null, so callers get a
            // one-element list when either gate is missing or when the border pair does not match.
            result.Add(exitRoomCell);
            if (exitRoomCell == null || entranceOtherRoomCell == null)
            {
                return result;
            }

            // Side borders on both rooms: the gates share a column, so matching runs along y.
            // Pairing a side border with a top or bottom border falls through both checks and
            // returns only the exit gate.
            if ((roomExitType == ZBorderType.Left) || (roomExitType == ZBorderType.Right))
            {
                if ((otherRoomEnteranceType == ZBorderType.Left) || (otherRoomEnteranceType == ZBorderType.Right))
                {
                    result.AddRange(FindVerticalCommonCells(roomSettings, otherRoomSettings, exitRoomCell, entranceOtherRoomCell));

                    return result;
                }
            }
            // Top or bottom borders on both rooms: matching runs along x, keeping each gate's row.
            if ((roomExitType == ZBorderType.Top) || (roomExitType == ZBorderType.Bottom))
            {
                if ((otherRoomEnteranceType == ZBorderType.Top) || (otherRoomEnteranceType == ZBorderType.Bottom))
                {

                    result.AddRange(FindHorizontalCommonCells(roomSettings, otherRoomSettings, exitRoomCell, entranceOtherRoomCell));

                    return result;
                }
            }

            return result;
        }

        public static ZVector3 GetMinCell(this ZRoomSettings roomSettings)
        {
            // The first cell seeds both minima, so an empty cells list throws here. Only x and y
            // are assigned in the result.
            var cellPosition = roomSettings.cells[0].positionInRoom;
            
            int minX = cellPosition.x;
            int minY = cellPosition.y;

            foreach (var roomCell in roomSettings.cells)
            {
                if (roomCell.positionInRoom.x < minX)
                {
                    minX = roomCell.positionInRoom.x;
                }
                if (roomCell.positionInRoom.y < minY)
                {
                    minY = roomCell.positionInRoom.y;
                }
            }
            
            return new ZVector3{ x = minX, y = minY};
        }
        
        public static ZVector3 GetMaxCell(this ZRoomSettings roomSettings)
        {
            // The maxima start at zero, so neither axis of the result goes below zero, and an
            // empty cells list gives x = 0, y = 0.
            int maxX = 0;
            int maxY = 0;

            foreach (var roomCell in roomSettings.cells)
            {
                if (roomCell.positionInRoom.x > maxX)
                {
                    maxX = roomCell.positionInRoom.x;
                }
                if (roomCell.positionInRoom.y > maxY)
                {
                    maxY = roomCell.positionInRoom.y;
                }
            }
            
            return new ZVector3{ x = maxX, y = maxY};
        }

        public static ZRoomSettings ApplyMode(this ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZIExploreModeSettings exploreMode)
        {
            // With no converter for the mode's type the same instance comes back unchanged;
            // otherwise the converter is run on the object returned by Clone, and that object is
            // returned.
            var roomCopy = roomSettings;
            if (_modeConvertors.ContainsKey(exploreMode.GetType().FullName))
            {
                roomCopy = roomSettings.Clone() as ZRoomSettings;
                _modeConvertors[exploreMode.GetType().FullName].Invoke(roomCopy, dungeonSettings, exploreMode);
            }
            return roomCopy;
        }

        public static ZRoomSettings ApplyGrades(this ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZGradeRoomObjectTableSettings gradesTable)
        {
            // The room's position in the dungeon selects its exploration entry, whose
            // monstersLevels gives one grade per monster type name.
            var roomIndex = dungeonSettings.GetRoomIndex(roomSettings);
            var roomExploration = dungeonSettings.roomsExplorationSettings[roomIndex];
            
            var roomWithGrades = roomSettings.Clone() as ZRoomSettings;
            for (int i = 0; i < roomWithGrades.objects.Count; i++)
			{
                var obj = roomWithGrades.objects[i];
                // Only monsters are graded; every other object is left as it is. The grade comes
                // from the monster's full type name, e.g. an exploration entry that gives grade 2
                // for a monster type makes every monster of that type in the room take the grade
                // table's grade-2 settings for that type.
                if (obj is ZMonsterBaseSettings)
                {
                    var grade = roomExploration.monstersLevels[obj.GetType().FullName];
                    var gradeSettings = gradesTable.GetGradeSettings(obj.GetType().FullName, grade);
                    obj.ApplyGrade(gradeSettings);
                }
			}

            return roomWithGrades;
        }

        public static ZRoomSettingsDescription GetDescription(this ZRoomSettings roomSettings)
        {
            // Builds a per-type tally of the room's objects, e.g. two objects of one monster type
            // and one obstacle give monsters[thatName] = 2 and obstacles[otherName] = 1.
            var descriptions = new ZRoomSettingsDescription
            {
                roomId = roomSettings.id
            };
            
            foreach (var obj in roomSettings.objects)
            {
                var key = obj.GetType().FullName;

                // The two checks are independent, so an object that is both a monster and an
                // obstacle is counted in both tallies.
                if (obj is ZMonsterBaseSettings)
                {
                    if (!descriptions.monsters.ContainsKey(key))
                    {
                        descriptions.monsters.Add(key, 0);
                    }

                    descriptions.monsters[key]++;
                }

                if (obj is ZObstacleBaseSettings)
                {
                    if (!descriptions.obstacles.ContainsKey(key))
                    {
                        descriptions.obstacles.Add(key, 0);
                    }

                    descriptions.obstacles[key]++;
                }
            }
            
            return descriptions;
        }

        private static IEnumerable<ZRoomCellBaseSettings> FindVerticalCommonCells(ZRoomSettings roomSettings, ZRoomSettings otherRoomSettings, ZRoomCellBaseSettings exitRoomCell, ZRoomCellBaseSettings entranceOtherRoomCell)
        {
            // Walks along y in each gate's column, stepping both rooms together, first upward from
            // the gates and then downward. Each direction stops at the first step where either
            // room lacks a cell, and only the first room's cells are yielded; the gates themselves
            // are not. Example: exit gate at (4, 2) and entrance at (0, 5); step one checks (4, 3)
            // against (0, 6), step two (4, 4) against (0, 7). The iterator is lazy; AddRange in
            // FindCommonCells drains it.
            int roomCellIndex = exitRoomCell.positionInRoom.y;
			int otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.y;
            while(true)
            {
                roomCellIndex++;
                otherRoomCellIndex++;

                var roomCell = roomSettings.cells.Find(cell => (cell.positionInRoom.x == exitRoomCell.positionInRoom.x) && (cell.positionInRoom.y == roomCellIndex));
                var otherRoomCell = otherRoomSettings.cells.Find(cell => (cell.positionInRoom.x == entranceOtherRoomCell.positionInRoom.x) && (cell.positionInRoom.y == otherRoomCellIndex));
                if (roomCell == null || otherRoomCell == null)
                {
                    break;
                }
                yield return roomCell;
            }

            // Reset to the gates before the downward walk; without this the second loop would
            // start from where the upward walk stopped.
            roomCellIndex = exitRoomCell.positionInRoom.y;
			otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.y;
            while(true)
            {
                roomCellIndex--;
                otherRoomCellIndex--;

                var roomCell = roomSettings.cells.Find(cell => (cell.positionInRoom.x == exitRoomCell.positionInRoom.x) && (cell.positionInRoom.y == roomCellIndex));
                var otherRoomCell = otherRoomSettings.cells.Find(cell => (cell.positionInRoom.x == entranceOtherRoomCell.positionInRoom.x) && (cell.positionInRoom.y == otherRoomCellIndex));
                if (roomCell == null || otherRoomCell == null)
                {
                    break;
                }
                yield return roomCell;
            }
        }

        private static IEnumerable<ZRoomCellBaseSettings> FindHorizontalCommonCells(ZRoomSettings roomSettings, ZRoomSettings otherRoomSettings, ZRoomCellBaseSettings exitRoomCell, ZRoomCellBaseSettings entranceOtherRoomCell)
        {
            // Same walk as FindVerticalCommonCells with the axes swapped: x changes while each
            // room stays on its gate's row.
            int roomCellIndex = exitRoomCell.positionInRoom.x;
			int otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.x;
            while(true)
            {
                roomCellIndex++;
                otherRoomCellIndex++;

                var roomCell = roomSettings.cells.Find(cell => (cell.positionInRoom.x == roomCellIndex) && (cell.positionInRoom.y == exitRoomCell.positionInRoom.y));
                var otherRoomCell = otherRoomSettings.cells.Find(cell => (cell.positionInRoom.x == otherRoomCellIndex) && (cell.positionInRoom.y == entranceOtherRoomCell.positionInRoom.y));
                if (roomCell == null || otherRoomCell == null)
                {
                    break;
                }
                yield return roomCell;
            }

            // Reset to the gates so the leftward walk starts beside them.
            roomCellIndex = exitRoomCell.positionInRoom.x;
			otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.x;
            while(true)
            {
                roomCellIndex--;
                otherRoomCellIndex--;

                var roomCell = roomSettings.cells.Find(cell => (cell.positionInRoom.x == roomCellIndex) && (cell.positionInRoom.y == exitRoomCell.positionInRoom.y));
                var otherRoomCell = otherRoomSettings.cells.Find(cell => (cell.positionInRoom.x == otherRoomCellIndex) && (cell.positionInRoom.y == entranceOtherRoomCell.positionInRoom.y));
                if (roomCell == null || otherRoomCell == null)
                {
                    break;
                }
                yield return roomCell;
            }
        }

        private static void ApplyGateMode(ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZIExploreModeSettings exploreModeSettings)
        {
            // Keeps a gate only if its border is the entrance or exit recorded for this room's
            // index; every other gate becomes a fire tower at the same position. A room with
            // neither record loses all its gates. Example: entrance Left and exit Right keep the
            // left and right gates and turn top and bottom gates into towers.
            var gateSettings = exploreModeSettings as ZExploreModeGateSettings;
            if (gateSettings != null)
			{
                var roomIndex = dungeonSettings.GetRoomIndex(roomSettings);
                // Missing keys become null so the branches below can tell whether this room has an
                // entrance, an exit, both or neither.
                var roomEntrance = gateSettings.roomsEntrances.ContainsKey(roomIndex) ? new ZBorderType?(gateSettings.roomsEntrances[roomIndex]) : null; 
                var roomExit = gateSettings.roomsExits.ContainsKey(roomIndex) ? new ZBorderType?(gateSettings.roomsExits[roomIndex]) : null;
                for (var i = 0; i < roomSettings.cells.Count; i++)
                {
                    // Cells are replaced in place by index, so the count and the remaining
                    // positions stay valid while the loop rewrites the list.
                    var gate = roomSettings.cells[i] as ZRoomCellGateSettings;
                    if (gate != null)
                    {
                        if (!roomEntrance.HasValue)
                        {
                            if (roomExit.HasValue)
                            {
                                if (roomExit.Value != gate.borderType)
                                {
                                    roomSettings.cells[i] = new ZRoomCellTowerSettings
                                    {
                                        positionInRoom = gate.positionInRoom,
                                        towerType = ZRoomCellTowerSettings.TowerType.Fire                
                                    };
                                }
                            }
                            else
                            {
                                roomSettings.cells[i] = new ZRoomCellTowerSettings
                                {
                                    positionInRoom = gate.positionInRoom,
                                    towerType = ZRoomCellTowerSettings.TowerType.Fire                
                                };
                            }
                        }
                        else
                        {
                            if (roomExit.HasValue)
                            {
                                // Lifted nullable comparison; both values are set here, so a gate
                                // survives when it matches either border.
                                if ((roomExit != gate.borderType) && (roomEntrance != gate.borderType))
                                {
                                    roomSettings.cells[i] = new ZRoomCellTowerSettings
                                    {
                                        positionInRoom = gate.positionInRoom,
                                        towerType = ZRoomCellTowerSettings.TowerType.Fire                
                                    };
                                }
                            }
                            else 
                            {
                                if (roomEntrance != gate.borderType)
                                {
                                    roomSettings.cells[i] = new ZRoomCellTowerSettings
                                    {
                                        positionInRoom = gate.positionInRoom,
                                        towerType = ZRoomCellTowerSettings.TowerType.Fire                
                                    };
                                }
                            }
                        }
                    }
                }
            }
        }
    
        private static void ApplyPortalMode(ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZIExploreModeSettings exploreModeSettings)
        {
            // Portal mode keeps no gates: every gate cell is swapped for a fire tower at its
            // position, and the mode's own data is not read.
            if (exploreModeSettings is ZExploreModePortalSettings)
            {
                for (var i = 0; i < roomSettings.cells.Count; i++)
                {
                    var gate = roomSettings.cells[i] as ZRoomCellGateSettings;
                    if (gate != null)
                    {
                        roomSettings.cells[i] = new ZRoomCellTowerSettings
                        {
                            positionInRoom = gate.positionInRoom,
                            towerType = ZRoomCellTowerSettings.TowerType.Fire                
                        };
                    }
                }
            }
        }
    }
}
