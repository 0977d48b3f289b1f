/*
 * Gate explore mode data: a start position for the first room and, per room index, the border used
 * as entrance and the one used as exit. ApplyGateMode in ZRoomSettingsExt reads the two maps to
 * decide which gates stay, and a room index missing from both loses all its gates.
 */
using System;

using System.Collections.Generic;

using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Mode
{
    [Serializable]
    public class ZExploreModeGateSettings : ZIExploreModeSettings, ICloneable
    {
        public ZVector3 firstRoomStartPosition;
        public Dictionary<int, ZBorderType> roomsEntrances;
        public Dictionary<int, ZBorderType> roomsExits;

        public ZExploreModeGateSettings()
        {
            this.roomsEntrances = new Dictionary<int, ZBorderType>();
            this.roomsExits = new Dictionary<int, ZBorderType>();
        }

        public object Clone()
        {
            var clone = new ZExploreModeGateSettings
            {
                firstRoomStartPosition = firstRoomStartPosition != null ? (ZVector3)firstRoomStartPosition.Clone() : null,
                roomsEntrances = this.roomsEntrances != null ? new Dictionary<int, ZBorderType>() : null,
                roomsExits = this.roomsExits != null ? new Dictionary<int, ZBorderType>() : null,
            };
            if (this.roomsEntrances != null)
            {
                foreach (var pair in this.roomsEntrances)
                {
                    // ZBorderType values are copied as they are; only the dictionaries themselves
                    // are new objects.
                    clone.roomsEntrances[pair.Key] = pair.Value;
                }
            }
            if (this.roomsExits != null)
            {
                foreach (var pair in this.roomsExits)
                {
                    clone.roomsExits[pair.Key] = pair.Value;
                }
            }
            return clone;
        }
    }
}
