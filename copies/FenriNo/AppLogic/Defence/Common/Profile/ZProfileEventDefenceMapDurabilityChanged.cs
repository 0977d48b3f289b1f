/*
 * Serializable profile event recording a durability change as from and to integers for the map at
 * mapIndex.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapDurabilityChanged : ZProfileEvent {

    #region Variables

    public int from;

    public int to;

    public int mapIndex;

    #endregion

}

}
