using FenriNo.AppLogic.Consumables.Server.Profile;
using FenriNo.AppLogic.Mission.Server.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Server.Profile;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Server.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Room.Monster;
using FenriNo.Profile;
using FenriNo.Settings.Dungeon;
using FenriNo.Tests.Profile;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Ui
{
    /// <summary>
    /// The ritual screen and the missions popup of the view list over the profile systems, with the
    /// client's own copy of the profile as the login gives it.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZRitualMissionsScreenTests
    {
        private static string TextAt(ZUiBaseWidget view, string path)
        {
            return view.transform.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void AnOrbDraggedFromTheInventoryOntoTheTotemMovesThere()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.profile.ritual.orbsContainer.AddSlots(8);
                bed.profile.ritual.slotIds.AddRange(new[] { 0, 1 });
                bed.profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
                bed.profile.ritual.orbsContainer.GetSlot(2).orbValue = 3;
                bed.Join(new ZProfileSystemRitual());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                ZUiBaseWidget screen = ZNewGlob<ZUiManager>.instance.ShowScreen("ritual_screen");
                EngineLoop.Run(5);
                Assert.Equal("3", TextAt(screen, "slot_2/_valueText"));

                var orb = screen.transform.Find("slot_2/_orbWidget").GetComponent<ZUiOrbWidget>();
                var drop = new PointerEventData(null);
                drop.hovered.Add(screen.transform.Find("totem_0").gameObject);
                orb.OnBeginDrag(drop);
                orb.OnEndDrag(drop);
                EngineLoop.Run(10);

                Assert.Equal(3, bed.profile.ritual.orbsContainer.GetSlot(0).orbValue);
                Assert.Equal(0, bed.profile.ritual.orbsContainer.GetSlot(2).orbValue);
                Assert.Equal("3", TextAt(screen, "totem_0/_valueText"));
                Assert.Equal("0", TextAt(screen, "slot_2/_valueText"));

                // A second move, totem to totem, shows at once too.
                orb = screen.transform.Find("totem_0/_orbWidget").GetComponent<ZUiOrbWidget>();
                drop.hovered[0] = screen.transform.Find("totem_1").gameObject;
                orb.OnBeginDrag(drop);
                orb.OnEndDrag(drop);
                EngineLoop.Run(10);
                Assert.Equal("0", TextAt(screen, "totem_0/_valueText"));
                Assert.Equal("3", TextAt(screen, "totem_1/_valueText"));
            }
        }

        [Fact]
        public void TheMissionsPopupShowsTheProgressMadeInPlay()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemMission());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);

                ZUiBaseWidget popup = ZNewGlob<ZUiManager>.instance.ShowPopup("missions_popup");
                EngineLoop.Step();
                Assert.Equal("0/2", TextAt(popup, "_content/mission_0/_progressText"));

                ZEventBus.GetBus(ZBusTag.gameplay).Publish(new ZGpEventMonsterDestroyed { objectType = typeof(ZMonsterOrkSettings).FullName });

                Assert.Equal("1/2", TextAt(popup, "_content/mission_0/_progressText"));
                Assert.Equal(1, ZNewGlob<ZProfileManager>.instance.profileData.missions.activeMissions["kill_orks_1"].current);
            }
        }

        /// <summary>
        /// The lobby's events, left with a level-up popup open: leaving the lobby ends the job,
        /// and the popup closed later goes on with nothing of the ended job.
        /// </summary>
        [Fact]
        public void LobbyEventsEndWithTheLobbyLeftAndAPopupClosedLaterRunsNothingOfThem()
        {
            using (var bed = new ProfileTestBed())
            {
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                ZUiManager ui = ZNewGlob<ZUiManager>.instance;
                ui.ShowScreen("lobby_screen");
                ZNewGlob<FenriNo.AppLogic.Progress.Client.ZProgressManager>.instance.eventHolder.Add(new FenriNo.Profile.Events.ZProfileEventLevelChanged { newValue = 2 });
                var job = new FenriNo.Menu.Jobs.ZJobShowLobbyEvents();
                job.Schedule();
                Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.levelUpPopup), 100));
                var errors = new System.Collections.Generic.List<string>();
                Application.LogCallback log = (message, stackTrace, type) => { if (type == LogType.Exception) errors.Add(message); };
                Application.logMessageReceived += log;

                ui.ShowScreen("result_screen");
                EngineLoop.Run(5);
                ui.HidePopup(ZUiPopupKey.levelUpPopup);
                EngineLoop.Run(5);

                Application.logMessageReceived -= log;
                Assert.True(job.isFetched);
                Assert.Empty(errors);
            }
        }

        /// <summary>
        /// A mission's help closes the missions popup and then points the arrow at the mission's
        /// target (the PvE button for a kill mission).
        /// </summary>
        [Fact]
        public void MissionHelpClosesThePopupAndPointsAtItsTarget()
        {
            using (var bed = new ProfileTestBed())
            {
                bed.Join(new ZProfileSystemConsumables(), new ZProfileSystemReward(), new ZProfileSystemMission());
                ZNewGlob<ZProfileManager>.instance.Set(bed.profile.Clone() as ZProfileData);
                new GameObject("lobby_pvp_button");

                ZUiBaseWidget popup = ZNewGlob<ZUiManager>.instance.ShowPopup("missions_popup");
                EngineLoop.Step();
                popup.transform.Find("_content/mission_0/_helpButton").GetComponent<Button>().OnPointerClick(null);
                EngineLoop.Run(5);

                Assert.False(ZNewGlob<ZUiManager>.instance.IsPopupShown("missions_popup"));
                Assert.True(ZNewGlob<FenriNo.Menu.Popups.Tutorial.ZUiTutorialArrow>.instance.IsShown());
            }
        }
    }
}
