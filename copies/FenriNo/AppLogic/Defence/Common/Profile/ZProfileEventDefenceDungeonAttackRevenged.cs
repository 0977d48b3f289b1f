/*
 * Serializable profile event wrapping one defence dungeon result, the same payload type
 * ZProfileEventDefenceDungeonWasAttacked carries.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceDungeonAttackRevenged : ZProfileEvent {

    #region Variables

    public ZProfileDataDefenceDungeonResult result;

    #endregion
}

}
