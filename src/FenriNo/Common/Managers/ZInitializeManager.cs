/*
 * Runs the initialization job behind the splash popup, padded to a minimum duration, and then
 * either opens the lobby or hands control to a caller-supplied action.
 */
using System;
using System.Collections;
using UnityEngine;
using FenriNo.Common.Jobs;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Common.Managers
{
  public class ZInitializeManager : ZNewGlob<ZInitializeManager>
  {
    public Action afterInitAction { get; set; }

    public IEnumerator CoInit(float minInitializeTime)
    {
      ZInitializeManager zInitializeManager = this;
      float startTime = Time.realtimeSinceStartup;
      if (!ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.splashPopup))
        ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.splashPopup, null, null, false);
      ZJobInit job = new ZJobInit();
      yield return zInitializeManager.ScheduleAndWaitJob(job, null, null);
      // Pads the wait to the minimum: with minInitializeTime 2 and a job taking 0.5 s, it waits
      // another 1.5 s; a job longer than the minimum adds no wait.
      float time2 = Time.realtimeSinceStartup - startTime;
      if ((double) time2 > 0.0 && (double) minInitializeTime > (double) time2)
        yield return new WaitForSeconds(minInitializeTime - time2);
      // With no afterInitAction, the lobby is shown and the splash is hidden only after the lobby
      // reports itself shown. With an action set, the splash is left for the action to deal with.
      if (zInitializeManager.afterInitAction == null)
      {
        zInitializeManager.SendEvent("inactivity_popup_game_reloaded");
        ZNewGlob<ZUiManager>.instance.TryShowScreen("lobby_screen", null);
        yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));
        ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.splashPopup, null);
      }
      else
        zInitializeManager.afterInitAction();
    }
  }
}
