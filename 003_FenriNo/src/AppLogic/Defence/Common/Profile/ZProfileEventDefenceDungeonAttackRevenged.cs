using System;
using FenriNo.Profile.Core.Events;

namespace FenriNo.AppLogic.Defence.Common.Profile {

/// <summary>
/// Event carrying the full attack record that was revenged.
/// </summary>
[Serializable]
public class ZProfileEventDefenceDungeonAttackRevenged : ZProfileEvent {

    #region Variables

    public ZProfileDataDefenceDungeonResult result;

    #endregion
}

}
