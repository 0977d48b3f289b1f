/*
 * Serializable profile event wrapping one defence dungeon result, the same payload as
 * ZProfileEventDefenceDungeonAttackRevenged.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceDungeonWasAttacked : ZProfileEvent {

    #region Variables

    public ZProfileDataDefenceDungeonResult result;

    #endregion
}

}
