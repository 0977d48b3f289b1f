/*
 * Serializable per-room result: start and finish stars, health and base orb probability values,
 * plus integer amounts keyed by object string.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileDataDefenceExplorationRoomResult {

    #region Variables

    public int startStars;
    public int finishStars;
    public int startHealthValue;
    public int finishHealthValue;
    public float startBaseOrbProbabilityValue;
    public float finishBaseOrbProbabilityValue;
    public Dictionary<string, int> inflictedDamageObjects;

    #endregion

    #region Constructors

    public ZProfileDataDefenceExplorationRoomResult() {
        // The damage map starts empty, not null, on a new result.
        inflictedDamageObjects = new Dictionary<string, int>();
    }

    #endregion

}

}
