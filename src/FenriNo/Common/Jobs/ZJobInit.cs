/*
 * Startup job. It first sets frame rate, touch and screen-sleep options. Then it runs these steps
 * in order: time sync, a fresh settings repository, an app version check, settings sync and
 * preload, reward settings and TextMeshPro defaults, and login. Time sync, settings sync and login
 * are retried until they succeed. The version check and the preload results are not checked. After
 * login it fires a leaderboard upload without waiting, raises "application_inited", waits until
 * that event is handled, and then reports success.
 */
using System.Collections;
using UnityEngine;
using JalriNor;
using JalriNor.Logic.Actions;
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Profile.Client;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common;
using FenriNo.AppLogic.VersionControl.Client;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using JalriNor.Skeleton;
using FenriNo.Common.Managers;
using FenriNo.AppLogic.Leaderboard.Client;
using JalriNor.Global;
using JalriNor.Unity3d;

namespace FenriNo.Common.Jobs
{
    public class ZJobInit : ZJob<ZAnsSimple>
    {
        protected override void DoExecute()
        {
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = 60;
            Input.multiTouchEnabled = false;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            StartCoroutine(CoInit());
        }

        private IEnumerator CoInit()
        {
            ZJobSyncTime jobSyncTime;
            do
            {
                // A new job is built for each attempt, and the loop repeats with no delay or retry
                // limit.
                jobSyncTime = new ZJobSyncTime(5f);
                yield return ScheduleAndWaitJob(jobSyncTime);
            } while (jobSyncTime.ans.isSuccessful == false);

            // The manager is reset before the new repository is installed.
            ZSettingsManager.instance.Reset();
            ZZipJsonSerializer serializer = new ZZipJsonSerializer(new ZJsonSerializer());
            // The same serializer and repository are passed to the settings sync, so synced data
            // lands in the repository the manager reads.
            ZSettingsZipResourcesRepository repository = new ZSettingsZipResourcesRepository(serializer);

            ZSettingsManager.instance.SetRepository(repository);

            ZJobCheckAppVersion jobDownloadAppVersion = new ZJobCheckAppVersion();
            yield return ScheduleAndWaitJob(jobDownloadAppVersion);

            ZJobSyncSettings jobSyncSettings;
            do
            {
                jobSyncSettings = new ZJobSyncSettings(serializer, repository);
                yield return ScheduleAndWaitJob(jobSyncSettings);
            } while (jobSyncSettings.ans.isSuccessful == false);

            ZJobPreloadSettings jobPreloadSettings = new ZJobPreloadSettings();

            yield return ScheduleAndWaitJob(jobPreloadSettings);

            // Runs after the preload, so it sees the loaded settings.
            ZRewardSettingsFactory.TryInit();
            
            TMPro.TMP_Settings.LoadDefaultSettings();

            ZJobLogin jobLogin;
            do
            {
                jobLogin = new ZJobLogin();
                yield return ScheduleAndWaitJob(jobLogin);
            } while (jobLogin.ans.isSuccessful == false);

            ZJobLeaderboardPut jobLeaderboardPut = new ZJobLeaderboardPut(ZLeaderboardUtil.GetInfo());
            // Scheduled without waiting, so initialization does not depend on the upload's result.
            jobLeaderboardPut.Schedule(null);

            ZObjectExtEvent.SendEvent(this, "application_inited");

            // Holds completion until the dispatcher marks the event handled, so this job finishes
            // after the listeners react.
            yield return new WaitWhile(() =>
            { 
                return ZNewGlob<ZEventChainDispatcher>.instance.IsEventHandled("application_inited") == false; 
            });

            // Always reports success, because every retry loop above exits only on success.
            Fetch(new ZAnsSimple(true));
        }
    }
}
