/*
 * Serializable per-rarity settings: an integer value and name, a durability range, unsealing start
 * price, duration and completion price, an ad reduction with a watch limit, and gold and gem sell
 * amounts.
 */
using System;
using FenriNo.Settings.Core;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapRaritySettings {

    #region Variables
    
    public int value;
    
    public string name;
    
    public ZRange<int> durabilityRange;

    public int priceToStartUnsealing;
    
    public TimeSpan unsealingDuration;
    
    public int priceToCompleteUnsealing;
    
    public TimeSpan unsealingDurationReduceValueByAds;
    
    public int watchAdLimit;
    
    public int goldBySell;
    
    public int gemsBySell;
    
    #endregion
    
}

}
