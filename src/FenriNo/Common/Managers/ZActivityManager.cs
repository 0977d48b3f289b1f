/*
 * Tracks user input and logs the player out after a configured idle period, then rebuilds the
 * session. Input seen in Update, or a resume within the limit, refreshes the last-activity time. A
 * one-second polling coroutine and the resume handler compare that time with the limit. Either one
 * can start CoLogout, which shows the splash popup and runs the logout job. It then tears down the
 * UI, optionally shows a disconnection message, reinitializes through ZInitializeManager and turns
 * tracking back on. _applicationWasPaused picks whether the message box is shown, and _isLogouting
 * keeps two logouts from overlapping.
 */
using System;
using System.Collections;
using UnityEngine;
using FenriNo.Menu.Common;
using FenriNo.Menu.Jobs;
using FenriNo.Profile.Jobs;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Common.Managers
{
  public class ZActivityManager : ZNewGlob<ZActivityManager>
  {
    private const float _logoutMinTime = 2f;
    /// <summary>
    /// Default limit in seconds; DoLoad replaces it with the "inactivity_limit" value from the
    /// "general" config.
    /// </summary>
    private float _maxInactiveSeconds = 120f;
    /// <summary>
    /// Starts at DateTime.MinValue, so inactiveTime is huge until OnActivityAppear first runs;
    /// Enable and OnApplicationInited stamp it before the check coroutine starts.
    /// </summary>
    private DateTime _lastActivityTime = DateTime.MinValue;
    private bool _applicationWasPaused;
    private bool _isEnableTracking;
    private bool _isLogouting;
    private Coroutine _checkCoroutine;

    public TimeSpan maxInactiveTime
    {
      get
      {
        return TimeSpan.FromSeconds((double) this._maxInactiveSeconds);
      }
    }

    public TimeSpan inactiveTime
    {
      get
      {
        return ZNewGlob<ZTimeManager>.instance.nowUtc - this._lastActivityTime;
      }
    }

    protected override void DoLoad()
    {
      this.SubscribeEvent("application_inited", new ZEventEntry.EventDelegate(this.OnApplicationInited));
      // Tracking does not start here; it waits for "application_inited" so that idle time spent
      // loading cannot trigger a logout.
      this._maxInactiveSeconds = ZNewGlob<ZConfigManager>.instance.GetConfig("general").GetValue<float>("inactivity_limit");
    }

    private void Update()
    {
      // Any held key or any active touch counts as activity, checked every frame while tracking is
      // on.
      if (!this._isEnableTracking || !Input.anyKey && Input.touchCount <= 0)
        return;
      this.OnActivityAppear();
    }

    private void OnApplicationPause(bool isPaused)
    {
      // Acts only on resume (isPaused false); going to background does nothing.
      if (isPaused || !this._isEnableTracking)
        return;
      // A resume after more than the limit (e.g. 130 s away with a 120 s limit) logs out at once
      // unless the splash popup is already up. The paused flag makes CoLogout skip the
      // disconnection message box.
      if (!ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.splashPopup) && this.inactiveTime > this.maxInactiveTime)
      {
        this._applicationWasPaused = true;
        this.StartCoroutine(this.CoLogout());
      }
      else
        this.OnActivityAppear();
    }

    public void Logout()
    {
      // Explicit logout is treated like the resume case, so no disconnection message box is shown.
      this._applicationWasPaused = true;
      this.StartCoroutine(this.CoLogout());
    }

    public void Enable()
    {
      this._isEnableTracking = true;
      this.OnActivityAppear();
      this._checkCoroutine = this.StartCoroutine(this.CoCheck());
    }

    public void Disable()
    {
      this._isEnableTracking = false;
      if (this._checkCoroutine == null)
        return;
      this.StopCoroutine(this._checkCoroutine);
    }

    private void OnApplicationInited(ZEventContext context)
    {
      // One-shot handler: it unsubscribes itself, then does the same work as Enable.
      this.UnsubscribeEvent("application_inited", new ZEventEntry.EventDelegate(this.OnApplicationInited));
      this._isEnableTracking = true;
      this.OnActivityAppear();
      this._checkCoroutine = this.StartCoroutine(this.CoCheck());
    }

    private void OnActivityAppear()
    {
      this._lastActivityTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
    }

    private IEnumerator CoCheck()
    {
      while (true)
      {
        yield return new WaitForSeconds(1f);
        // Polls once per second, so an idle logout fires up to about one second after the limit
        // passes.
        if (this._isEnableTracking && this.inactiveTime > this.maxInactiveTime)
        {
          // Clearing the flag marks this as an idle timeout, so CoLogout shows the disconnection
          // message box.
          this._applicationWasPaused = false;
          yield return this.CoLogout();
        }
      }
    }

    private IEnumerator CoLogout()
    {
      ZActivityManager zActivityManager = this;
      // Re-entry guard: a second logout request while one is in progress does nothing.
      if (!zActivityManager._isLogouting)
      {
        zActivityManager._isLogouting = true;
        // Stops tracking so input and polling cannot change state during teardown; Enable at the
        // end turns it back on.
        zActivityManager.Disable();
        if (!ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.splashPopup))
          ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.splashPopup, null, null, false);
        zActivityManager.SendEvent("logout");
        ZJobLogout job = new ZJobLogout();
        yield return zActivityManager.ScheduleAndWaitJob(job, null, null);
        // Every popup except the splash is hidden, so the splash stays up and covers the
        // reinitialization.
        foreach (ZUiPopup shownPopup in ZNewGlob<ZUiManager>.instance.shownPopups)
        {
          if (!(shownPopup.uiName == ZUiPopupKey.splashPopup))
            ZNewGlob<ZUiManager>.instance.HidePopup(shownPopup.uiName, null);
        }
        if (ZNewGlob<ZUiManager>.instance.isScreenShown)
          ZNewGlob<ZUiManager>.instance.HideScreen(null);
        if (!zActivityManager._applicationWasPaused)
        {
          zActivityManager.SendEvent("inactivity_popup_shown");
          ZJobShowMessageBox showMessageBoxJob = new ZJobShowMessageBox("disconnection_text", "disconnection_header", ZMessageBoxButtons.Ok);
          yield return zActivityManager.ScheduleAndWaitJob(showMessageBoxJob, null, null);
        }
        // Reinitialization is held to at least two seconds. The coroutine then waits for the
        // splash to be hidden before it clears the flags and re-enables tracking.
        yield return zActivityManager.StartCoroutine(ZNewGlob<ZInitializeManager>.instance.CoInit(2f));
        yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.splashPopup));
        zActivityManager._applicationWasPaused = false;
        zActivityManager._isLogouting = false;
        zActivityManager.Enable();
      }
    }
  }
}
