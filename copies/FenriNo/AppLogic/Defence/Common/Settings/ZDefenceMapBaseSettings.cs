/*
 * Abstract serializable base giving sealed and unsealed map settings a shared id string and an
 * integer rarity, which IntExt.GetRarityName can turn into a name.
 */
using System;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public abstract class ZDefenceMapBaseSettings {

    #region Variables
    
    public string id;
    
    public int rarity;
    
    #endregion
    
}

}
