/*
 * Serializable profile event carrying a list of sealed maps, the same element type as
 * ZProfileDataDefence.sealedMaps.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapsSealedUpdated : ZProfileEvent {

    #region Variables

    public List<ZDefenceMapSealedSettings> maps;

    #endregion

    #region Constructors

    public ZProfileEventDefenceMapsSealedUpdated() {
        // The list starts empty, so it is not null on a new event.
        maps = new List<ZDefenceMapSealedSettings>();
    }

    #endregion

}

}
