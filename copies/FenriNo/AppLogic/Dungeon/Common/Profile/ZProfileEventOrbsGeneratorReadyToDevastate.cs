/*
 * Serializable profile event carrying a single integer value.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Dungeon.Common.Profile {

[Serializable]
public class ZProfileEventOrbsGeneratorReadyToDevastate : ZProfileEvent {
    
    #region Variables
    
    public int value;
    #endregion
}

}
