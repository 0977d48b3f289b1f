/*
 * Serializable dungeon profile state that groups the gold generator, orbs generator, base orb
 * probability and orb booster records with a map from object-type string to integer grade.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileDataDungeon {

    #region Variables
    
    public ZProfileDataDungeonGoldGenerator goldGenerator;
    
    public ZProfileDataDungeonOrbsGenerator orbsGenerator;

    public ZProfileDataDungeonBaseOrbProbability baseOrbProbability;

    public ZProfileDataDungeonOrbBooster orbBooster;

    public Dictionary<string, int> objectsGrades;
    
    #endregion
    
    #region Constructors

    /// <summary>
    /// All five fields are allocated here, so a newly constructed profile has no null sub-records
    /// and starts with an empty grade map.
    /// </summary>
    public ZProfileDataDungeon() {
        goldGenerator = new ZProfileDataDungeonGoldGenerator();
        orbsGenerator = new ZProfileDataDungeonOrbsGenerator();
        baseOrbProbability = new ZProfileDataDungeonBaseOrbProbability();
        orbBooster = new ZProfileDataDungeonOrbBooster();
        objectsGrades = new Dictionary<string, int>();
    }

    #endregion
}

}
