/*
 * Runs one end-to-end UI scenario against a game server started in-process. It seeds a rival on
 * the leaderboard, runs the start-up job through the network object until a new player named
 * through the name popup is fetched, then presses lobby buttons and checks the league screen and
 * the leaderboard popup. The test steps the engine loop itself, so every wait is a RunUntil capped
 * by a frame count. Dispose logs out, resets the loop, stops the server and clears the data-folder
 * variable, so the next test in the shared EngineLoop collection starts clean.
 */
using System;
using System.IO;
using System.Linq;
using FenriNo.AppLogic.Leaderboard.Client;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.Common.Jobs;
using FenriNo.Common.Managers;
using FenriNo.Menu.Popups.Tutorial;
using GameServer;
using JalriNor.Global;
using JalriNor.Network.Client;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Ui
{
    /// <summary>
    /// The lobby's league and leaderboard buttons after the start's init against the server stand-in.
    /// </summary>
    [Collection("EngineLoop")]
    public class ZLeagueScreenTests : IDisposable
    {
        /// <summary>
        /// Frame cap for each RunUntil wait. A wait that reaches the cap returns false, so the
        /// Assert.True around it fails instead of the test hanging.
        /// </summary>
        private const int _maxFrames = 60 * 60;
        /// <summary>
        /// A GUID makes the folder unique to each test instance, so saved data from earlier runs
        /// cannot turn the login into a returning player. The folder is only used once FENRINO_DATA
        /// points at it.
        /// </summary>
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "fenrino-league-" + Guid.NewGuid().ToString("N"));
        private readonly ZGameServer _server = FenriNo.Tests.Network.ZNetworkTransportTests.StartServer();

        public void Dispose()
        {
            ZObjectExtEvent.SendEvent(this, "logout");
            EngineLoop.Reset();
            FenriNo.Tests.Network.ZNetworkTransportTests.Stop(_server);
            Environment.SetEnvironmentVariable("FENRINO_DATA", null);
        }

        [Fact]
        public void TheLobbysLeagueButtonShowsThePlayersLeagueRanksAndTheLeaderboardButtonListsTheServersPlayersWithTheirDetails()
        {
            // Another player on the server's leaderboard, stronger than a new one.
            var rival = (ZServerLoginResponse)_server.Answer(new ZClientLoginRequest { userName = "Rival" }, new ZGameServerConnection(_server));
            // The rival's id comes from its login response, so this leaderboard entry belongs to a
            // real profile. Its level and power set up the Rival-before-Anna order checked later.
            // No connection is needed for a put.
            _server.Answer(new ZClientPutRequest { userInfo = new ZLeaderboardUserInfo { userId = rival.profileData.id, userName = "Rival", userLevel = 4, power = 900 } }, null);

            // The start's init (time, settings, login of a new player, leaderboard put) over the main scene's network object.
            Environment.SetEnvironmentVariable("FENRINO_DATA", _dataFolder);
            EngineLoop.Reset();
            EngineLoop.paced = true;
            // The URL has to point at this server's port before the network object is activated
            // and connects.
            ZNewGlob<ZConfigManager>.instance.GetConfig("network").SetupValue(string.Format("ws://127.0.0.1:{0}/", _server.port), "server_url");
            GameObject network = new GameObject("network");
            // The object stays inactive while components are added. Unity then runs the manager's
            // start-up callbacks only on SetActive(true), after currentTransport is already
            // assigned.
            network.SetActive(false);
            ZNetworkManager manager = network.AddComponent<ZNetworkManager>();
            manager.currentTransport = network.AddComponent<ZNetworkSocketTransport>();
            network.SetActive(true);
            var init = new ZJobInit();
            init.Schedule();
            ZUiManager ui = ZNewGlob<ZUiManager>.instance;
            // A new player has no name, so the init job stops at this popup. The test fills in the
            // name and presses OK to let it finish.
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZUiPopupKey.enterNamePopup), _maxFrames));
            Transform popup = Array.Find(ui.shownPopups, x => x.uiName == ZUiPopupKey.enterNamePopup).transform;
            popup.Find("_nameInputField").GetComponent<InputField>().text = "Anna";
            popup.Find("_okButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => init.isFetched, _maxFrames));

            // A new player starts at level 1, the wooden league's level for enter: its ranks with the player's row.
            Transform lobby = ui.ShowScreen("lobby_screen").transform;
            lobby.Find("_leaguesButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => ui.IsScreenShown("league_screen"), _maxFrames));
            // Waits a fixed 120 frames for the screen to fill its rows and show the first-visit
            // dialog. RunUntil on the screen being shown does not wait for either of these.
            EngineLoop.Run(120);
            Transform league = ui.GetScreen("league_screen").transform;
            // The wooden league's first visit: its begin dialog, its icon selected.
            Assert.Equal("dialog_league_begin_wooden", ui.GetPopup(ZUiPopupKey.dialogPopup).GetComponent<ZUiDialogPopupController>().dialogId);
            ui.GetPopup(ZUiPopupKey.dialogPopup).transform.Find("click_button").GetComponent<Button>().onClick.Invoke();
            Assert.True(league.Find("wooden/_laegueSelection").gameObject.activeSelf);
            Assert.False(league.Find("bronze/_laegueSelection").gameObject.activeSelf);
            var rows = league.GetComponentsInChildren<ZUiLeagueScrollItemWidget>();
            // Ten rows: the player's own row and the rest bots, as the background checks below
            // show.
            Assert.Equal(10, rows.Length);
            var anna = Assert.Single(rows, x => x.transform.Find("_textPlayerName").GetComponent<Text>().text == "Anna");
            // The number text is the row's 1-based position plus a dot; for example, a row at
            // index 3 shows "4.".
            Assert.Equal((Array.IndexOf(rows, anna) + 1) + ".", anna.textPlayerNumber);
            Assert.Equal("0", anna.transform.Find("_textPlayerRank").GetComponent<Text>().text);
            // The player's row shows the hero's background, a bot's row the opponent's.
            Assert.True(anna.transform.Find("_backgroundHero").gameObject.activeSelf);
            Assert.False(anna.transform.Find("_backgroundOpponent").gameObject.activeSelf);
            var bot = rows.First(x => x != anna);
            Assert.False(bot.transform.Find("_backgroundHero").gameObject.activeSelf);
            Assert.True(bot.transform.Find("_backgroundOpponent").gameObject.activeSelf);

            league.Find("_backButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(ui.IsScreenShown("lobby_screen"));
            lobby.Find("leaderboard_button").GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => ui.IsPopupShown(ZJobLeaderboardShow.leaderboardPopup), _maxFrames));
            var board = ui.GetPopup(ZJobLeaderboardShow.leaderboardPopup).GetComponent<ZUiLeaderboardPopupController>();
            // Exactly two entries, in the order the server returns them: the seeded rival first,
            // then the new player.
            Assert.Equal(new[] { "Rival", "Anna" }, board.rows.Select(x => x.transform.Find("_nameText").GetComponent<Text>().text));

            // A row's details: the sword info of that row's player.
            board.rows[0].transform.Find("_detailsButton").GetComponent<Button>().onClick.Invoke();
            Assert.True(ui.IsPopupShown("sword_info_popup"));
            Assert.Equal("Rival", ui.GetPopup("sword_info_popup").transform.Find("_nameParams").GetComponent<Text>().text);
        }
    }
}
