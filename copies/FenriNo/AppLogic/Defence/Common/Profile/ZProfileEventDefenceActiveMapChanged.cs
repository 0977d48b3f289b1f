/*
 * Serializable profile event carrying a timestamp, a map index, an unsealed map and a nested list
 * of further profile events.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceActiveMapChanged : ZProfileEvent {

    #region Variables

    public DateTime timestamp;

    public int indexMap;

    public ZDefenceMapUnsealedSettings initialMap;

    public List<ZProfileEvent> events;

    #endregion

    #region Constructors

    public ZProfileEventDefenceActiveMapChanged() {
        // The nested list starts empty, so it is not null on a new event.
        events = new List<ZProfileEvent>();
    }

    #endregion
}

}
