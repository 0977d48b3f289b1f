/*
 * Supplies PvP user properties for analytics. UpdateUserProperties refills one dictionary with the
 * play count for each mode and the stolen and lost stone totals from ZPvpManager's profile data.
 * GetUserProperties returns that same dictionary instance, so a caller holding it sees later
 * updates.
 */
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Settings.Gameplay;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pvp.Client.Analytics
{
  public class ZAnalyticsUserPropertiesProviderPvp : MonoBehaviour, ZIAnalyticsUserPropertiesProvider
  {
    private Dictionary<string, object> _values = new Dictionary<string, object>();

    public void UpdateUserProperties()
    {
      // Every key is first set to zero, so the properties still exist with zero values when no PvP
      // profile data is loaded.
      _values["raide_times"] = 0;
      _values["revenge_times"] = 0;
      _values["retrieve_times"] = 0;
      _values["stolen_stones"] = 0;
      _values["lost_stones"] = 0;

      if (ZPvpManager.instance.profileData != null)
      {
        _values["raide_times"] = ZPvpManager.instance.profileData.modesPlayStatistic[ZGameplayModeType.Raide];
        _values["revenge_times"] = ZPvpManager.instance.profileData.modesPlayStatistic[ZGameplayModeType.Revenge];
        _values["retrieve_times"] = ZPvpManager.instance.profileData.modesPlayStatistic[ZGameplayModeType.Retrive];
        _values["stolen_stones"] = ZPvpManager.instance.profileData.stolenOrbsCount;
        _values["lost_stones"] = ZPvpManager.instance.profileData.lostOrbsCount;
      }
    }

    public Dictionary<string, object> GetUserProperties()
    {
      return _values;
    }
  }
}
