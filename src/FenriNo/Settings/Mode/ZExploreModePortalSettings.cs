/*
 * Portal explore mode data mapping each room index to a start position. Clone builds a new map and
 * clones every position, keeping null positions as null.
 */
using System;

using System.Collections.Generic;

using FenriNo.Settings.Core;

namespace FenriNo.Settings.Mode
{
    [Serializable]
    public class ZExploreModePortalSettings : ZIExploreModeSettings, ICloneable
    {
        public Dictionary<int, ZVector3> roomsStartPositions;

        public ZExploreModePortalSettings()
        {
            this.roomsStartPositions = new Dictionary<int, ZVector3>();
        }

        public object Clone()
        {
            var clone = new ZExploreModePortalSettings
            {
                roomsStartPositions = this.roomsStartPositions != null ? new Dictionary<int, ZVector3>() : null,
			};
            if (this.roomsStartPositions != null)
            {
                foreach (var pair in this.roomsStartPositions)
                {
                    clone.roomsStartPositions[pair.Key] = pair.Value != null ? (ZVector3)pair.Value.Clone() : null;
                }
            }
            return clone;
        }
    }
}
