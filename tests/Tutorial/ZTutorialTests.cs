/*
 * Runs tutorial jobs against a ProfileTestBed whose joined profile systems handle what the jobs
 * publish. Each test then checks both the profile state and the event batches recorded in
 * bed.saved. Run schedules a job and steps the engine loop until it is fetched, failing after 600
 * frames. The later tests also hand ZProfileManager a clone of the bed's profile, the copy a login
 * would give the client. They fire logout and application_inited through ZObjectExtEvent to see
 * how the running step, the strategy resolver and the tutorial manager react.
 */
using System.Linq;
using FenriNo.AppLogic.Chest.Server.Profile;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Tutorial.Client;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.AppLogic.Tutorial.Server.Profile;
using FenriNo.Tests.Profile;
using JalriNor;
using UnityEngine;
using Xunit;

namespace FenriNo.Tests.Tutorial
{
    /// <summary>
    /// The tutorial's jobs on the engine loop, publishing to the real profile systems.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZTutorialTests
    {
        private const int _maxFrames = 600;

        /// <summary>
        /// Every job gets the same 600-frame bound; a job that never reaches fetched fails the
        /// assertion rather than passing unnoticed.
        /// </summary>
        private static void Run(ZIJob job)
        {
            job.Schedule();
            Assert.True(EngineLoop.RunUntil(() => job.isFetched, _maxFrames));
        }

        [Fact]
        public void AResetOfACompletedTutorialLeadsThePlayerBackToTheStepAndIsSavedAsIsTheCompletion()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.tutorial.status = ZProfileDataTutorial.Status.Completed;
                bed.profile.tutorial.currentStep = "18";
                // The status and step are set before joining, so the systems start from a tutorial
                // completed at step 18.
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemChest(), new ZProfileSystemTutorial());

                // The debug menu's reset: the player is a new player again, at the step asked for.
                Run(new ZJobTutorialReset(4));
                Assert.Equal(ZProfileDataTutorial.Status.InProgress, bed.profile.tutorial.status);
                Assert.Equal("4", bed.profile.tutorial.currentStep);
                // The reset is saved as one batch: the reset event first, then the start of step
                // 4, in that order.
                var reset = bed.saved.Last();
                Assert.IsType<ZProfileEventTutorialReset>(reset[0]);
                Assert.Equal(4, Assert.IsType<ZProfileEventTutorialStepStarted>(reset[1]).step);

                Run(new ZJobTutorialComplete());
                Assert.Equal(ZProfileDataTutorial.Status.Completed, bed.profile.tutorial.status);
                // Completing saves a batch that holds only the completion event.
                Assert.IsType<ZProfileEventTutorialCompleted>(Assert.Single(bed.saved.Last()));
            }
        }

        /// <summary>
        /// A step cut by a logout (its forced fetch) takes its lobby rule with it: the lobby's
        /// events are the tutorial's no longer.
        /// </summary>
        [Fact]
        public void AStepCutByALogoutLeavesNoTutorialRuleForTheLobby()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.tutorial.currentStep = "18";
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemChest(), new ZProfileSystemTutorial());
                // A clone keeps the manager's profile apart from the one the joined systems
                // change.
                JalriNor.Skeleton.ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.Set(bed.profile.Clone() as FenriNo.AppLogic.Profile.Common.ZProfileData);
                new GameObject("swipe_tooltip").AddComponent<FenriNo.Menu.Popups.Tutorial.ZUiSwipeTooltip>();
                var resolver = JalriNor.Skeleton.ZNewGlob<FenriNo.Menu.Strategy.ZJobStrategyResolver>.instance;
                var step = ZTutorialStepFactory.jobs[18]();
                step.Schedule();
                // Thirty frames let step 18 start; while it executes, the resolver hands out the
                // tutorial's ZJobTutorialShowEvents.
                EngineLoop.Run(30);
                Assert.True(step.isExecuting);
                Assert.IsType<FenriNo.AppLogic.Tutorial.Jobs.ZJobTutorialShowEvents>(resolver.GetJob());

                JalriNor.Global.ZObjectExtEvent.SendEvent(bed, "logout");

                // No frames run after the logout event, so the step's fetch and the resolver's
                // cleared job both happen inside SendEvent.
                Assert.True(step.isFetched);
                Assert.Null(resolver.GetJob());
            }
        }

        /// <summary>
        /// A later start of a player whose tutorial is completed: after application_inited the
        /// manager holds the saved status, which analytics report.
        /// </summary>
        [Fact]
        public void ACompletedTutorialIsReportedCompletedAtALaterStart()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.tutorial.status = ZProfileDataTutorial.Status.Completed;
                bed.profile.tutorial.currentStep = "18";
                JalriNor.Skeleton.ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.Set(bed.profile.Clone() as FenriNo.AppLogic.Profile.Common.ZProfileData);
                // Before application_inited the manager reports not completed, even though the
                // profile it was given is completed.
                Assert.False(ZTutorialManager.instance.isCompleted);

                JalriNor.Global.ZObjectExtEvent.SendEvent(bed, "application_inited");
                // Five frames after the event give the manager time to take the saved status.
                EngineLoop.Run(5);

                var provider = new GameObject("analytics").AddComponent<FenriNo.AppLogic.Tutorial.Client.Analytics.ZAnalyticsUserPropertiesProviderTutorial>();
                provider.UpdateUserProperties();
                Assert.Equal("completed", provider.GetUserProperties()["tutorial_completeness"]);
            }
        }
    }
}
