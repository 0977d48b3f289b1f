/*
 * Checks the mission profile system against the shipped mission table. A ProfileTestBed joins the
 * consumables, reward and mission systems over its profile. Gameplay then publishes
 * monster-destroyed events on the gameplay bus, and claim commands go through the bed. The tests
 * check the profile's missions section, the gold and the events the bed recorded. Saved state is
 * written into the profile before Join, so the mission system starts from it.
 */
using System.Linq;
using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Mission.Server.Profile;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Settings.Dungeon;
using FenriNo.Tests.Profile;
using Xunit;

namespace FenriNo.Tests.Mission
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another; these share the static buses
    /// returned by ZEventBus.GetBus.
    /// </summary>
    [Collection("EngineLoop")]
    public class MissionSystemTests
    {
        [Fact]
        public void MonstersKilledInPlayFinishAMissionWhoseClaimGrantsTheRewardAndMovesTheGoalOn()
        {
            using (var bed = new ProfileTestBed())
            {
                // Gold starts at zero so the claim's reward can be checked as an exact total.
                bed.profile.consumables.gold = 0;
                // Joining already fills the active missions and sets the goal, so the asserts
                // below can read them before any event is sent.
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemMission());

                // A new player gets the first missions of the table up to their limit of two, and the first goal.
                Assert.Equal(new[] { "kill_orks_1", "open_chest_1" }, bed.profile.missions.activeMissions.Keys.ToArray());
                Assert.Equal("goal_first_missions", bed.Events<ZProfileEventMissionGoalChanged>().Last().goalId);

                // The gameplay publishes a destroyed monster on its bus; only orks count for this mission.
                var gameplay = ZEventBus.GetBus(ZBusTag.gameplay);
                // Two orks and one slime: current goes 0 → 1 → 1 → 2, and only the two ork kills
                // record a progress event.
                gameplay.Publish(new ZGpEventMonsterDestroyed { objectType = typeof(ZMonsterOrkSettings).FullName });
                gameplay.Publish(new ZGpEventMonsterDestroyed { objectType = typeof(ZMonsterSlimeSettings).FullName });
                gameplay.Publish(new ZGpEventMonsterDestroyed { objectType = typeof(ZMonsterOrkSettings).FullName });

                // Current equals target here, yet the mission stays active: only a claim completes
                // it.
                var progress = bed.profile.missions.activeMissions["kill_orks_1"];
                Assert.Equal(2, progress.current);
                Assert.Equal(2, progress.target);
                Assert.Equal(2, bed.Events<ZProfileEventMissionProgressChanged>().Count(x => x.missionId == "kill_orks_1"));

                // The claim is a profile command sent through the bed, not through the gameplay
                // bus.
                bed.Publish(new ZProfileCmdMissionRewardClaim { missionId = "kill_orks_1" });

                // 0 + 100 from the claim of kill_orks_1.
                Assert.Equal(100, bed.profile.consumables.gold);
                Assert.Equal("kill_orks_1", Assert.Single(bed.Events<ZProfileEventMissionCompleted>()).missionId);
                Assert.Equal(new[] { "kill_orks_1" }, bed.profile.missions.completedMissions);
                // The freed place takes the next mission of the table.
                Assert.Equal(new[] { "open_chest_1", "reach_level_3" }, bed.Events<ZProfileEventMissionActiveMissionsChanged>().Last().activeMissions.OrderBy(x => x));
                // Completing the mission finished the goal, and the next goal began.
                Assert.Equal(new[] { "goal_first_missions" }, bed.profile.missions.completedGoals);
                // The new goal is set in the profile and also announced in the latest goal event.
                Assert.Equal("goal_level_5", bed.profile.missions.goalId);
                Assert.Equal("goal_level_5", bed.Events<ZProfileEventMissionGoalChanged>().Last().goalId);

                // A second claim finds no active mission and grants nothing.
                bed.Publish(new ZProfileCmdMissionRewardClaim { missionId = "kill_orks_1" });
                // Still 100: the second claim added nothing.
                Assert.Equal(100, bed.profile.consumables.gold);
            }
        }

        [Fact]
        public void SavedProgressIsRestoredAMissionGoneFromTheTableIsDroppedAndAnEarlyClaimGrantsNothing()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.consumables.gold = 0;
                // Saved progress of 1 of 2 for a mission that is in the table.
                bed.profile.missions.activeMissions["kill_orks_1"] = new ZMissionProgress { current = 1, target = 2 };
                // An id the mission table does not have; Join drops it, and its place goes to
                // open_chest_1.
                bed.profile.missions.activeMissions["retired_mission"] = new ZMissionProgress { current = 3, target = 5 };
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemMission());

                Assert.Equal(new[] { "kill_orks_1", "open_chest_1" }, bed.profile.missions.activeMissions.Keys.ToArray());
                // The saved count survives the join and is not reset to zero.
                Assert.Equal(1, bed.profile.missions.activeMissions["kill_orks_1"].current);

                // An early claim at 1 of 2 grants no gold and records no completion.
                bed.Publish(new ZProfileCmdMissionRewardClaim { missionId = "kill_orks_1" });
                Assert.Equal(0, bed.profile.consumables.gold);
                Assert.Empty(bed.Events<ZProfileEventMissionCompleted>());

                // One more ork takes the restored 1 to 2, showing that counting continues from the
                // saved value.
                ZEventBus.GetBus(ZBusTag.gameplay).Publish(new ZGpEventMonsterDestroyed { objectType = typeof(ZMonsterOrkSettings).FullName });
                Assert.Equal(2, bed.profile.missions.activeMissions["kill_orks_1"].current);
            }
        }
    }
}
