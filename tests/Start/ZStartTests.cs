using System;
using System.Linq;
using System.IO;
using FenriNo.AppLogic.Loading;
using FenriNo.AppLogic.Settings.Client;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.AppLogic.Tutorial.Client;
using FenriNo.Common.Managers;
using GameServer;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Start
{
    /// <summary>
    /// The program's start as the example runs it: the loading scene's ZLoadingManager, the main
    /// scene's objects, the server stand-in on this machine, up to the tutorial or the lobby.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZStartTests : IDisposable
    {
        private const int _maxFrames = 60 * 60;
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "fenrino-start-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldDataFolder = Environment.GetEnvironmentVariable("FENRINO_DATA");
        private ZGameServer _server;

        public ZStartTests()
        {
            Environment.SetEnvironmentVariable("FENRINO_DATA", _dataFolder);
            _server = FenriNo.Tests.Network.ZNetworkTransportTests.StartServer();
        }

        public void Dispose()
        {
            EndTutorialSteps();
            EngineLoop.Reset();
            FenriNo.Tests.Network.ZNetworkTransportTests.Stop(_server);
            Environment.SetEnvironmentVariable("FENRINO_DATA", _oldDataFolder);
        }

        [Fact]
        public void AFirstStartAsksForANameAndStartsTheTutorialAndALaterStartLogsInWithTheStoredIdToItOrToTheLobby()
        {
            ZUiManager ui = Start();
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.enterNamePopup), _maxFrames));
            Transform popup = Array.Find(ui.shownPopups, x => x.uiName == ZUiPopupKey.enterNamePopup).transform;
            popup.Find("_nameInputField").GetComponent<InputField>().text = "Anna";
            popup.Find("_okButton").GetComponent<Button>().onClick.Invoke();

            // A new player: the tutorial's first step instead of the lobby, its cut scene over the splash.
            Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("cut_scene_screen") && !ui.IsPopupShown(ZUiPopupKey.splashPopup), _maxFrames));
            Assert.True(ZNewGlob<ZEventChainDispatcher>.instance.IsEventHandled("application_inited"));
            Assert.False(ui.IsScreenShown("lobby_screen"));
            Assert.Equal(1, ZNewGlob<ZTutorialManager>.instance.currentStepIndex);
            string profileId = ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.id;
            Assert.Equal("Anna", ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.user.name);

            // Not completed yet, the tutorial starts again at its step.
            ui = Start();
            Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("cut_scene_screen") || ui.IsPopupShown(ZUiPopupKey.enterNamePopup), _maxFrames));
            Assert.True(ui.IsScreenShown("cut_scene_screen"));
            Assert.Equal(profileId, ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.id);

            // The tutorial completed (the command its last step sends) and saved (saves go out at most
            // every two seconds): the next start shows the lobby, the splash hidden.
            FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(new FenriNo.AppLogic.Tutorial.Common.Profile.ZProfileCmdTutorialComplete());
            EngineLoop.Run(600);
            // The server restarted on its data folder keeps the profile as saved.
            _server.Dispose();
            _server = FenriNo.Tests.Network.ZNetworkTransportTests.StartServer(_server.dataFolder);
            ui = Start();
            Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("lobby_screen") && !ui.IsPopupShown(ZUiPopupKey.splashPopup), _maxFrames));
        }

        /// <summary>
        /// What came due while the player was away reaches the managers the main scene makes before
        /// the login: an upgrade finished shows its popup, a bot raid due at the login its popup and
        /// the next raid's reminder; then, untouched for longer than the inactivity limit, the game
        /// logs out with the disconnection box and comes back to the lobby.
        /// </summary>
        [Fact]
        public void WhatCameDueWhileAwayShowsAtTheNextStartAndAnIdlePlayerIsLoggedOutAndBack()
        {
            ZUiManager ui = Start();
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.enterNamePopup), _maxFrames));
            Transform popup = ui.GetPopup(ZUiPopupKey.enterNamePopup).transform;
            popup.Find("_nameInputField").GetComponent<InputField>().text = "Anna";
            popup.Find("_okButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("cut_scene_screen") && !ui.IsPopupShown(ZUiPopupKey.splashPopup), _maxFrames));
            FenriNo.Common.Messaging.ZCommandBus.GetBus("appLogic").Publish(new FenriNo.AppLogic.Tutorial.Common.Profile.ZProfileCmdTutorialComplete());
            EngineLoop.Run(600);

            // While away: the hero's health upgrade started two hours ago, a raid due an hour ago on a bank worth taking.
            var profiles = (System.Collections.Generic.Dictionary<string, FenriNo.AppLogic.Profile.Common.ZProfileData>)typeof(ZGameServer)
                .GetField("_profiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_server);
            var stored = profiles[ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.profileData.id];
            stored.upgrades.items.Add(new FenriNo.AppLogic.Upgrade.Common.Profile.ZProfileDataUpgradeInfo { id = "hero_health_2", group = FenriNo.AppLogic.Upgrade.Common.Settings.ZUpgradeGroup.Dungeon, startTime = DateTime.UtcNow.AddHours(-2) });
            stored.consumables.gold = 3000;
            ZPlayerPrefs.SetString("attack_times", Newtonsoft.Json.JsonConvert.SerializeObject(new[] { DateTime.UtcNow.AddHours(-1) }));
            ZPlayerPrefs.Save();

            ui = Start();
            ZNewGlob<ZConfigManager>.instance.GetConfig("general").SetupValue(5f, "inactivity_limit");
            Input.anyKey = true;
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("upgrade_popup"), _maxFrames));
            Assert.Equal("upgrade_popup_finished_text", ui.GetPopup("upgrade_popup").transform.Find("_titleLocalize").GetComponent<Text>().text);
            ui.GetPopup("upgrade_popup").transform.Find("ok_button").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown("defence_result_simple_popup"), _maxFrames));
            Assert.Equal("1", ui.GetPopup("defence_result_simple_popup").transform.Find("_attacksText").GetComponent<Text>().text);
            // A reminder for each raid scheduled at the login.
            Assert.Equal(Newtonsoft.Json.JsonConvert.DeserializeObject<DateTime[]>(ZPlayerPrefs.GetString("attack_times")).Length,
                Newtonsoft.Json.JsonConvert.DeserializeObject<int[]>(ZPlayerPrefs.GetString("defence_try_attack_dungeon_notification_ids")).Length);
            ui.GetPopup("defence_result_simple_popup").transform.Find("_okButton").GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(60);

            Input.anyKey = false;
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.messageBoxPopup), _maxFrames));
            Assert.False(ui.isScreenShown);
            Transform box = ui.GetPopup(ZUiPopupKey.messageBoxPopup).transform;
            Assert.Equal("disconnection_text", box.Find("_messageText").GetComponent<Text>().text);
            box.Find("_okButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("lobby_screen") && !ui.IsPopupShown(ZUiPopupKey.splashPopup), _maxFrames));
        }

        [Fact]
        public void AStartBehindTheServersSettingsVersionDownloadsAndAppliesTheServersSettings()
        {
            // The player's settings as an older version with one key left them.
            var serializer = new ZZipJsonSerializer(new ZJsonSerializer());
            var repository = new ZSettingsZipResourcesRepository(serializer);
            repository.Set(0, new[] { repository.Get("consumables") }, null);
            ZUiManager ui = Start();

            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.enterNamePopup) || ui.IsPopupShown(ZUiPopupKey.messageBoxPopup), _maxFrames));
            Assert.True(ui.IsPopupShown(ZUiPopupKey.enterNamePopup));
            repository = new ZSettingsZipResourcesRepository(serializer);
            Assert.Equal(1, repository.GetVersion());
            Assert.Contains("defence_general", repository.GetKeys());
        }

        [Fact]
        public void ALoginTheServerRefusesShowsTheMessageBox()
        {
            Directory.CreateDirectory(_dataFolder);
            File.WriteAllText(Path.Combine(_dataFolder, "playerprefs.json"), "{\"v2.profile_id\": \"unknown\"}");
            ZUiManager ui = Start();

            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.messageBoxPopup), _maxFrames));
            Assert.False(ui.IsScreenShown("lobby_screen"));
        }

        /// <summary>
        /// The example on typed lines: the name popup once the start has synced, a new name, then the
        /// tutorial's cut scene, whose page a touch turns to the PvE map built from the settings, the
        /// home there to the tutorial's fight, swipes through its two rooms to its chest, the lobby
        /// with the next dialog, and a chest popup opened from the lobby, as printed after each line;
        /// a debug value that does not parse leaves the start going.
        /// </summary>
        [Fact]
        public void TheExampleOnTypedLinesBringsANewPlayerThroughTheTutorialsFirstFightToTheLobbyAndAChestPopup()
        {
            EngineLoop.Reset();
            EngineLoop.paced = true;
            ZNewGlob<ZConfigManager>.instance.GetConfig("network").SetupValue(string.Format("ws://127.0.0.1:{0}/", _server.port), "server_url");
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            var printed = new StringWriter();
            Console.SetIn(new StringReader("wait 600\ntype enter_name_popup/_nameInputField Anna\npress enter_name_popup/_okButton\nwait 250\npress cut_scene_screen/ZUiCutScenePageController/_eventTrigger\n"
                + "wait 200\npress dialog_popup/click_button\nwait 100\npress pve_screen/_homeWidget/_button\nwait 300\npress dialog_popup/click_button\nwait 50\n"
                + string.Concat(Enumerable.Repeat("swipe up\nwait 30\n", 12)) + "wait 400\npress dialog_popup/click_button\ndhud Tutorial/Reset/Step 18\nwait 350\n"
                + "press dialog_popup/click_button\nwait 60\ndhud Chest/Add/wooden\nwait 120\npress lobby_screen/_chestMashineLobbyWidget/slot_0/_button\ndhud Profile/Consumables/Gems value :  = abc\nquit\n"));
            Console.SetOut(printed);
            try
            {
                Assert.Equal(0, FenriNo.Example.Program.Main(new string[0]));
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }

            string[] steps = printed.ToString().Split("> ");
            Assert.Contains("popup enter_name_popup", steps[1]);
            Assert.Contains("[input] enter_name_popup/_nameInputField = \"Anna\"", steps[2]);
            Func<string, string> after = command => steps.First(x => x.StartsWith(command));
            Assert.Contains("screen cut_scene_screen", after("wait 250"));
            Assert.Contains("[touch] cut_scene_screen/ZUiCutScenePageController/_eventTrigger", after("wait 250"));
            Assert.DoesNotContain("popup splash_popup", after("wait 250"));
            Assert.Contains("pve_screen/_canvasLevelWidgets/ZUiPveLevelWidget(Clone)_1_1/_textLevelName", after("wait 200"));
            Assert.Contains("\"tutorial_v2_dialog_1_text\"", after("wait 200"));
            Assert.Contains("[button] pve_screen/_homeWidget/_button\n", after("wait 100"));
            Assert.Contains("screen game_screen", after("wait 300\n"));
            Assert.Contains("\"tutorial_v2_dialog_2_text\"", after("wait 300\n"));
            Assert.Contains("screen lobby_screen", after("wait 400"));
            Assert.Contains("\"tutorial_v2_dialog_3_text\"", after("wait 400"));

            // The debug menu's reset to the last step (a logout and a login): its dialog, then the
            // lobby free, a chest in its first slot, whose button opens the chest's popup.
            Assert.Contains("\"tutorial_v2_dialog_32_text\"", after("wait 350"));
            Assert.Contains("[button] lobby_screen/_chestMashineLobbyWidget/slot_0/_button\n", after("wait 120"));
            Assert.Contains("popup chest_action_popup", after("press lobby_screen/_chestMashineLobbyWidget"));
            // A debug value that does not parse is logged, and the start goes on.
            Assert.Contains("popup chest_action_popup", after("dhud Profile/Consumables/Gems value"));
        }

        /// <summary>
        /// A fresh engine, the network config pointed at the server stand-in, and the loading
        /// scene, whose manager loads the main scene.
        /// </summary>
        private ZUiManager Start()
        {
            EndTutorialSteps();
            EngineLoop.Reset();
            EngineLoop.paced = true;
            ZNewGlob<ZConfigManager>.instance.GetConfig("network").SetupValue(string.Format("ws://127.0.0.1:{0}/", _server.port), "server_url");
            SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "scene/scene_main") FenriNo.Example.Program.CreateMainScene(); };
            new GameObject("loading_scene").AddComponent<ZLoadingManager>();
            return ZNewGlob<ZUiManager>.instance;
        }

        /// <summary>
        /// A tutorial step left running by a start waits on the engine's events (a logout), which
        /// outlive the engine: a fresh engine drops them.
        /// </summary>
        private static void EndTutorialSteps()
        {
            var entries = (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<ZEventEntry>>)typeof(ZObjectExtEvent)
                .GetField("_entries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (var list in entries.Values)
            {
                list.RemoveAll(x => x.subscriber is ZJobBaseTutorialStep);
            }
        }
    }
}
