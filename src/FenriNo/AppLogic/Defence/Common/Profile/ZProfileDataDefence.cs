/*
 * Serializable defence profile state: an attack index, the sealed maps, an inventory of
 * unsealed-map slots, the current unsealing record, stored dungeon results and a dialog flag.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Defence.Common.Settings;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileDataDefence {

    #region Variables

    public int attacksIndex;

    /// <summary>
    /// Being readonly, this list and inventory keep the references the constructor gives them,
    /// though their contents can still change.
    /// </summary>
    public readonly List<ZDefenceMapSealedSettings> sealedMaps;

    public readonly List<ZProfileDataDefenceMapUnsealedSlot> inventory;

    public ZProfileDataDefenceUnsealing unsealing;

    public List<ZProfileDataDefenceDungeonResult> results;

    public bool isSpecialDialogShowed;

    #endregion

    #region Constructors

    /// <summary>
    /// Every reference field is allocated here, so a new profile has empty lists and a fresh
    /// unsealing record.
    /// </summary>
    public ZProfileDataDefence() {
        sealedMaps = new List<ZDefenceMapSealedSettings>();
        unsealing = new ZProfileDataDefenceUnsealing();
        inventory = new List<ZProfileDataDefenceMapUnsealedSlot>();
        results = new List<ZProfileDataDefenceDungeonResult>();
        isSpecialDialogShowed = false;
    }

    #endregion

}

}
