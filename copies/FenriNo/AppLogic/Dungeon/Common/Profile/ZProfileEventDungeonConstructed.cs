/*
 * Serializable profile event carrying the gameplay mode settings object from
 * FenriNo.Settings.Gameplay.
 */
using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Settings.Gameplay;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventDungeonConstructed : ZProfileEvent {
    
    #region Variables
    
    public ZGameplayModeSettings gameplayModeSettings;
    
    #endregion
}

}
