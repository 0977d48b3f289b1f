/*
 * Serializable record of one defence dungeon result: a user id, name, level and stars, two grades,
 * a time, revenge and success flags, the orb slot, stolen orb and gold, start and finish values,
 * the defence maps and per-room results.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileDataDefenceDungeonResult {

    #region Variables

    public int index;
    public string userId;
    public string userName;
    public int userLevel;
    public int healthGrade;
    public int baseOrbProbabilityGrade;
    public DateTime defenceTime;
    public bool isRevenged;
    public bool isSuccessful;
    public int orbSlotId;
    public int stolenOrb;
    public int stolenGold;
    public int userStars;
    public int startHealthValue;
    public float finishBaseOrbProbabilityValue;
    public List<ZDefenceMapUnsealedSettings> defenceMaps;
    public List<ZProfileDataDefenceExplorationRoomResult> roomResults;

    #endregion

    #region Constructors

    /// <summary>
    /// Both lists start empty, so a new result holds no maps or room results rather than null.
    /// </summary>
    public ZProfileDataDefenceDungeonResult() {
        defenceMaps = new List<ZDefenceMapUnsealedSettings>();
        roomResults = new List<ZProfileDataDefenceExplorationRoomResult>();
    }

    #endregion
}

}
