using System;
using FenriNo.Tests.Chest;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine.UI;
using Ads;
using JalriNor.AdSystem;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Analytics
{
    [Collection("EngineLoop")]
    public class ZAdTests : IDisposable
    {
        public ZAdTests()
        {
            EngineLoop.Reset();
            EngineLoop.paced = false;
            RewardedVideoStandIn.Clear();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            RewardedVideoStandIn.Clear();
        }

        private static ZAdSystemJobShowRewardedVideo Show(bool waitForVideo)
        {
            var job = new ZAdSystemJobShowRewardedVideo(waitForVideo);
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, 60 * 10));
            return job;
        }

        /// <summary>
        /// With no video from the ad stand-in, the job waits its time for one and then answers
        /// that none is cached; nothing is shown.
        /// </summary>
        [Fact]
        public void NoVideoIsAnsweredNoCacheAfterWaiting()
        {
            ZAdSystemJobShowRewardedVideo job = Show(true);

            Assert.Equal(ZAdSystemAnsCode.ErrorNoCache, job.ans.code);
            Assert.True(Time.realtimeSinceStartup >= ZAdSystemJobShowRewardedVideo.waitForVideoSeconds);
            Assert.Equal(0, RewardedVideoStandIn.shown);
        }

        /// <summary>
        /// The not-enough-keys popup's free button: a watched video of the ad stand-in gives the
        /// free keys of the settings to the profile (the sound is muted and back on around it).
        /// </summary>
        [Fact]
        public void AWatchedVideoFromTheNotEnoughKeysPopupGivesItsFreeKey()
        {
            using (var bed = ChestClientTests.Login(gems: 0, profile => profile.consumables.keys.value = 0))
            {
                RewardedVideoStandIn.available = true;
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                ui.ShowPopup("not_enough_keys_popup");
                ui.GetPopup("not_enough_keys_popup").transform.Find("_watchAdButton").GetComponent<Button>().onClick.Invoke();

                Assert.True(EngineLoop.RunUntil(() => bed.profile.consumables.keys.value == 1, 60 * 5));
                Assert.Equal(1, RewardedVideoStandIn.shown);
            }
        }

        /// <summary>
        /// A video that is ready is shown once, and closing it early is not a watched video.
        /// </summary>
        [Fact]
        public void ReadyVideoClosedEarlyIsShownOnceAndNotWatched()
        {
            RewardedVideoStandIn.available = true;
            RewardedVideoStandIn.outcome = RewardedVideoResult.Closed;

            ZAdSystemJobShowRewardedVideo job = Show(false);

            Assert.Equal(ZAdSystemAnsCode.Close, job.ans.code);
            Assert.False(job.isSuccessful);
            Assert.Equal(1, RewardedVideoStandIn.shown);
            Assert.Equal(ZAdSystemAnsCode.ErrorNoCache, Show(false).ans.code);
        }
    }
}
