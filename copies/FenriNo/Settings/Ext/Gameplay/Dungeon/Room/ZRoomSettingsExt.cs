/*
 * Extension methods on room settings that query and edit the cell list by position, compute bounds
 * from the extreme cell coordinates, find the cells two connected rooms share along a wall, and
 * produce adjusted copies of a room for an explore mode or for monster grades. ApplyMode picks a
 * convertor from a static table keyed by the mode object's runtime type name, clones the room and
 * lets the convertor turn gate cells into fire tower cells in place. ApplyGrades finds the room's
 * index in the dungeon and reads that index's exploration settings to grade each monster in a
 * clone. Cells are matched by their positionInRoom throughout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JalriNor.Model;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Mode;

namespace FenriNo.Settings.Ext.Gameplay.Dungeon.Room
{
    public static class ZRoomSettingsExt
    {
        /// <summary>
        /// Keys are full type names, so a mode whose exact runtime type is not listed here has no
        /// convertor and ApplyMode returns the room untouched; each convertor mutates the room
        /// instance it receives.
        /// </summary>
        private static readonly Dictionary<string, Action<ZRoomSettings, ZDungeonSettings, ZIExploreModeSettings>> _modeConvertors =
            new Dictionary<string, Action<ZRoomSettings, ZDungeonSettings, ZIExploreModeSettings>>
        {
            [typeof(ZExploreModeGateSettings).FullName] = ApplyGateMode,
            [typeof(ZExploreModePortalSettings).FullName] = ApplyPortalMode
        };

        /// <summary>
        /// Picks one start position at random; startPositions must hold at least one entry, and the
        /// index drawn between 0 and Count must fall below Count for the lookup to succeed.
        /// </summary>
        public static ZVector3 GetStartPosition(this ZRoomSettings roomSettings)
        {
            var index = ZRandomUtility.Range(0, roomSettings.startPositions.Count);

            return roomSettings.startPositions[index];
        }

        /// <summary>
        /// Returns the first gate cell on the given border, or null when the room has none, since
        /// List.Find yields null and the cast keeps it null.
        /// </summary>
        public static ZRoomCellGateSettings GetGate(this ZRoomSettings roomSettings, ZBorderType borderType)
        {
            return (ZRoomCellGateSettings)(roomSettings.cells.Find(x => x is ZRoomCellGateSettings && ((ZRoomCellGateSettings)x).borderType == borderType));
        }

        /// <summary>
        /// Compares positions with Equals and returns the first matching cell, or null when no cell
        /// sits at that position.
        /// </summary>
        public static ZRoomCellBaseSettings GetCell(this ZRoomSettings roomSettings, ZVector3 position)
        {
            return roomSettings.cells.Find(cell => cell.positionInRoom.Equals(position));
        }

        /// <summary>
        /// Removes only the first cell at the position; a position with no cell is left as is.
        /// </summary>
        public static void DeleteCell(this ZRoomSettings roomSettings, ZVector3 position)
        {
            var cellIndex = roomSettings.cells.FindIndex(cell => cell.positionInRoom.Equals(position));
            if (cellIndex >= 0)
            {
                roomSettings.cells.RemoveAt(cellIndex);
            }
        }

        /// <summary>
        /// Replaces the cell at the new cell's position: the old one is removed and the new one
        /// appended at the end, so the cell's place in the list changes.
        /// </summary>
        public static void SetCell(this ZRoomSettings roomSettings, ZRoomCellBaseSettings cell)
        {
            var oldCell = roomSettings.GetCell(cell.positionInRoom);
            if (oldCell != null)
            {
                roomSettings.cells.Remove(oldCell);
            }
            roomSettings.cells.Add(cell);
        }

        /// <summary>
        /// The result always begins with this room's exit gate, then adds this room's cells that
        /// line up with the other room's cells next to its entrance gate. Left/Right pairs scan
        /// along y, Top/Bottom pairs scan along x, and a mixed pair such as Left with Top yields
        /// the exit gate alone.
        /// </summary>
        public static List<ZRoomCellBaseSettings> FindCommonCells(this ZRoomSettings roomSettings, ZRoomSettings otherRoomSettings, ZBorderType roomExitType, ZBorderType otherRoomEnteranceType)
        {
            var result = new List<ZRoomCellBaseSettings>();
            
            var exitRoomCell = roomSettings.GetGate(roomExitType);
            var entranceOtherRoomCell = otherRoomSettings.GetGate(otherRoomEnteranceType);

            result.Add(exitRoomCell);

            if ((roomExitType == ZBorderType.Left || roomExitType == ZBorderType.Right) 
                && (otherRoomEnteranceType == ZBorderType.Left || otherRoomEnteranceType == ZBorderType.Right))
            {
                result.AddRange(FindVerticalCommonCells(roomSettings, otherRoomSettings, exitRoomCell, entranceOtherRoomCell));
            }
            else if ((roomExitType == ZBorderType.Top || roomExitType == ZBorderType.Bottom)
                 && (otherRoomEnteranceType == ZBorderType.Top || otherRoomEnteranceType == ZBorderType.Bottom))
            {
                result.AddRange(FindHorizontalCommonCells(roomSettings, otherRoomSettings, exitRoomCell, entranceOtherRoomCell));
            }
            return result;
        }

        /// <summary>
        /// Spans from the smallest to the largest cell coordinates on x and y with z at 0. Cells
        /// reaching from (1,2) to (5,4) give center (3,3,0) and size (4,2,0); a single cell gives
        /// size zero.
        /// </summary>
        public static Bounds GetBounds(this ZRoomSettings roomSettings)
        {
            var minCell = roomSettings.GetMinCell();
            var maxCell = roomSettings.GetMaxCell();

            // The coordinates are summed before conversion and divided by 2f, so an odd sum gives
            // a half-cell center: x from 0 to 3 gives 1.5.
            var center = new Vector3((Convert.ToSingle(minCell.x + maxCell.x)) / 2f, Convert.ToSingle(minCell.y + maxCell.y) / 2f, 0);
            var widthX = Convert.ToSingle(maxCell.x) - minCell.x;
            if (widthX < 0f)
            {
                widthX = 0f;
            }
            var widthY = Convert.ToSingle(maxCell.y) - minCell.y;
            if (widthY < 0f)
            {
                widthY = 0f;
            }

            var size = new Vector3(widthX, widthY, 0);

            var bound = new Bounds(center, size);

            return bound;
        }

        /// <summary>
        /// Seeds both axes from the first cell, so negative coordinates are handled; the room needs
        /// at least one cell. Only x and y are set on the returned vector.
        /// </summary>
        public static ZVector3 GetMinCell(this ZRoomSettings roomSettings)
        {
            var result = roomSettings.cells[0].positionInRoom;

            var minCellX = result.x;
            var minCellY = result.y;
            
            foreach (var cell in roomSettings.cells)
            {
                if (cell.positionInRoom.x < minCellX)
                {
                    minCellX = cell.positionInRoom.x;
                }
                if (cell.positionInRoom.y < minCellY)
                {
                    minCellY = cell.positionInRoom.y;
                }
            }

            return new ZVector3
            {
                x = minCellX,
                y = minCellY
            };
        }

        /// <summary>
        /// Seeds at 0 rather than at a cell, so an axis where every coordinate is negative reports
        /// 0, and an empty cell list gives (0,0).
        /// </summary>
        public static ZVector3 GetMaxCell(this ZRoomSettings roomSettings)
        {
            var maxCellX = 0;
            var maxCellY = 0;

            foreach (var cell in roomSettings.cells)
            {
                if (cell.positionInRoom.x > maxCellX)
                {
                    maxCellX = cell.positionInRoom.x;
                }
                if (cell.positionInRoom.y > maxCellY)
                {
                    maxCellY = cell.positionInRoom.y;
                }
            }

            return new ZVector3
            {
                x = maxCellX,
                y = maxCellY
            };
        }

        /// <summary>
        /// Returns the same instance when the mode has no convertor and a modified clone when it
        /// does, so callers get a distinct object only in the second case. exploreMode must be
        /// non-null for GetType.
        /// </summary>
        public static ZRoomSettings ApplyMode(this ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZIExploreModeSettings exploreMode)
        {
            var result = roomSettings;
            if (_modeConvertors.ContainsKey(exploreMode.GetType().FullName))
            {
                // The convertor edits the clone, which leaves the room settings passed in
                // unchanged.
                result = roomSettings.Clone();
                _modeConvertors[exploreMode.GetType().FullName](result, dungeonSettings, exploreMode);
            }
            return result;
        }

        /// <summary>
        /// The room must be in the dungeon, because a missing room gives index -1 and the list
        /// lookup fails. Each monster's level is read from monstersLevels by its runtime type name,
        /// so a monster type missing from that dictionary throws KeyNotFoundException. Non-monster
        /// objects are skipped.
        /// </summary>
        public static ZRoomSettings ApplyGrades(this ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, global::FenriNo.Common.Settings.Gameplay.ZGradeRoomObjectTableSettings gradesTable)
        {
            var roomIndex = dungeonSettings.GetRoomIndex(roomSettings);
            var roomExplorationSetting = dungeonSettings.roomsExplorationSettings[roomIndex];

            var result = roomSettings.Clone();

            for(int i=0; i < result.objects.Count; i++)
            {
                var obj = result.objects[i];
                if (obj is ZMonsterBaseSettings)
                {
                    var level = roomExplorationSetting.monstersLevels[obj.GetType().FullName];
                    var gradeSettings = gradesTable.GetGradeSettings(obj.GetType().FullName, level);

                    obj.ApplyGrade(gradeSettings);
                }
            }

            return result;
        }

        /// <summary>
        /// Counts monsters and obstacles per runtime type name; an object that is both is counted
        /// in both tables, and one that is neither is ignored.
        /// </summary>
        public static ZRoomSettingsDescription GetDescription(this ZRoomSettings roomSettings)
        {
            var result = new ZRoomSettingsDescription
            {
                roomId = roomSettings.id
            };

            foreach (var roomObject in roomSettings.objects)
            {
                var typeName = roomObject.GetType().FullName;
                if (roomObject is ZMonsterBaseSettings)
                {                    
                    // The first object of a type inserts 0 and the increment brings it to 1, so
                    // two goblins of one type end at 2.
                    if (!result.monsters.ContainsKey(typeName))
                    {
                        result.monsters.Add(typeName, 0);    
                    }
                    result.monsters[typeName]++;
                }
                if (roomObject is ZObstacleBaseSettings)
                {
                    if (!result.obstacles.ContainsKey(typeName))
                    {
                        result.obstacles.Add(typeName, 0);
                    }
                    result.obstacles[typeName]++;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks outward from both gates in lockstep, keeping each gate's x column. Upward first:
        /// offset +1 checks this room at (gateX, gateY+1) and the other room at its gate's column,
        /// one row below its gate row plus one, and so on. Each step with a cell in both rooms
        /// yields this room's cell, and the first gap ends that direction. The gate itself is not
        /// yielded. The iterator is lazy and runs when AddRange enumerates it.
        /// </summary>
        private static IEnumerable<ZRoomCellBaseSettings> FindVerticalCommonCells(ZRoomSettings roomSettings, ZRoomSettings otherRoomSettings, ZRoomCellBaseSettings exitRoomCell, ZRoomCellBaseSettings entranceOtherRoomCell)
        {
            var roomCellIndex = exitRoomCell.positionInRoom.y;
            var otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.y;
            while (true)
            {
                roomCellIndex++;
                otherRoomCellIndex++;
                var commonRoomCell = roomSettings.cells.Find(cell => cell.positionInRoom.x == exitRoomCell.positionInRoom.x && cell.positionInRoom.y == roomCellIndex);
                var commonOtherRoomCell = otherRoomSettings.cells.Find(cell => cell.positionInRoom.x == entranceOtherRoomCell.positionInRoom.x && cell.positionInRoom.y == otherRoomCellIndex);
                if (commonRoomCell != null && commonOtherRoomCell != null)
                {
                    yield return commonRoomCell;
                }
                else
                {
                    break;
                }
            }
            // Resets both rows to the gate rows so the downward scan starts next to the gates, not
            // where the upward scan stopped.
            roomCellIndex = exitRoomCell.positionInRoom.y;
            otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.y;
            while (true)
            {
                roomCellIndex--;
                otherRoomCellIndex--;
                var commonRoomCell = roomSettings.cells.Find(cell => cell.positionInRoom.x == exitRoomCell.positionInRoom.x && cell.positionInRoom.y == roomCellIndex);
                var commonOtherRoomCell = otherRoomSettings.cells.Find(cell => cell.positionInRoom.x == entranceOtherRoomCell.positionInRoom.x && cell.positionInRoom.y == otherRoomCellIndex);
                if (commonRoomCell != null && commonOtherRoomCell != null)
                {
                    yield return commonRoomCell;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Same lockstep walk as the vertical case, but along x at each gate's fixed row: rightward
        /// from the gates until a gap, then leftward.
        /// </summary>
        private static IEnumerable<ZRoomCellBaseSettings> FindHorizontalCommonCells(ZRoomSettings roomSettings, ZRoomSettings otherRoomSettings, ZRoomCellBaseSettings exitRoomCell, ZRoomCellBaseSettings entranceOtherRoomCell)
        {
            var roomCellIndex = exitRoomCell.positionInRoom.x;
            var otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.x;
            while (true)
            {
                roomCellIndex++;
                otherRoomCellIndex++;
                var commonRoomCell = roomSettings.cells.Find(cell => cell.positionInRoom.x == roomCellIndex && cell.positionInRoom.y == exitRoomCell.positionInRoom.y);
                var commonOtherRoomCell = otherRoomSettings.cells.Find(cell => cell.positionInRoom.x == otherRoomCellIndex && cell.positionInRoom.y == entranceOtherRoomCell.positionInRoom.y);
                if (commonRoomCell != null && commonOtherRoomCell != null)
                {
                    yield return commonRoomCell;
                }
                else
                {
                    break;
                }
            }

            // Resets both columns to the gate columns before the leftward scan.
            roomCellIndex = exitRoomCell.positionInRoom.x;
            otherRoomCellIndex = entranceOtherRoomCell.positionInRoom.x;
            while (true)
            {
                roomCellIndex--;
                otherRoomCellIndex--;
                var commonRoomCell = roomSettings.cells.Find(cell => cell.positionInRoom.x == roomCellIndex && cell.positionInRoom.y == exitRoomCell.positionInRoom.y);
                var commonOtherRoomCell = otherRoomSettings.cells.Find(cell => cell.positionInRoom.x == otherRoomCellIndex && cell.positionInRoom.y == entranceOtherRoomCell.positionInRoom.y);
                if (commonRoomCell != null && commonOtherRoomCell != null)
                {
                    yield return commonRoomCell;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps only the gates on this room's entrance or exit border and turns every other gate
        /// into a fire tower at the same position. With neither border set for the room, every gate
        /// becomes a tower. The room's index in the dungeon keys both border tables.
        /// </summary>
        private static void ApplyGateMode(ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZIExploreModeSettings exploreModeSettings)
        {
            if (exploreModeSettings is ZExploreModeGateSettings settings)
            {
                var roomIndex = dungeonSettings.GetRoomIndex(roomSettings);
                // A missing table entry becomes null, which marks that the room has no entrance,
                // instead of reading a default border.
                var enteranceBorderType = settings.roomsEntrances.ContainsKey(roomIndex) ? settings.roomsEntrances[roomIndex] : (ZBorderType?)null;
                var exitBorderType = settings.roomsExits.ContainsKey(roomIndex) ? settings.roomsExits[roomIndex] : (ZBorderType?)null;

                // Cells are replaced by index, so the list keeps its length and order.
                for (int i=0; i < roomSettings.cells.Count; i++)
                {
                    if(roomSettings.cells[i] is ZRoomCellGateSettings gate)
                    {
                        if (!enteranceBorderType.HasValue)
                        {
                            if (exitBorderType.HasValue)
                            {
                                if (exitBorderType.Value != gate.borderType)
                                {
                                    // The tower takes only the gate's position; the gate's other
                                    // fields, border type included, are not carried over.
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
                            if (exitBorderType.HasValue)
                            {
                                // Both borders are set here, so a gate survives when it matches
                                // either one; gates on the same border as another kept gate are
                                // all kept.
                                if (!(exitBorderType == gate.borderType && exitBorderType.HasValue)
                                    && !(enteranceBorderType == gate.borderType && enteranceBorderType.HasValue))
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
                                if (!(enteranceBorderType == gate.borderType && enteranceBorderType.HasValue))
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

        /// <summary>
        /// Does not look at the room's index at all: every gate cell becomes a fire tower at the
        /// same position, which closes all wall exits of the clone.
        /// </summary>
        private static void ApplyPortalMode(ZRoomSettings roomSettings, ZDungeonSettings dungeonSettings, ZIExploreModeSettings exploreModeSettings)
        {
            if (exploreModeSettings is ZExploreModePortalSettings settings)
            {
                for (int i = 0; i < roomSettings.cells.Count; i++)
                {
                    if (roomSettings.cells[i] is ZRoomCellGateSettings gate)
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
