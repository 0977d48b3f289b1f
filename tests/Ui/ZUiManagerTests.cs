/*
 * Tests the UI manager against its view list. The tests cover popups, screens and the frames a
 * screen lists, the screen history, popup stacking, buttons the list binds to controllers, and
 * that every listed view opens and closes. Some tests write their own views.json into a temporary
 * folder named by the FENRINO_RESOURCES variable, then get the manager, which reads the list from
 * there. The others use the game's own list. Dispose sends the logout event, resets the loop, and
 * then clears the variable and deletes any folder the test made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenriNo.AppLogic.League.Client;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.Menu.Common;
using FenriNo.Menu.Popups;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenriNo.Tests.Ui
{
    [Collection("EngineLoop")]
    public class ZUiManagerTests : IDisposable
    {
        /// <summary>
        /// The temporary resources folder, set only by ManagerWithViews; while it is null, Dispose
        /// leaves the environment variable alone.
        /// </summary>
        private string _resources;

        public ZUiManagerTests()
        {
            EngineLoop.Reset();
            EngineLoop.paced = false;
        }

        public void Dispose()
        {
            // As at the game's logout, the jobs the shown views started end while the views exist.
            ZObjectExtEvent.SendEvent(this, "logout");
            EngineLoop.Reset();
            if (_resources != null)
            {
                // Cleared before the delete so a later test doesn't point at a folder that no
                // longer exists.
                Environment.SetEnvironmentVariable("FENRINO_RESOURCES", null);
                Directory.Delete(_resources, true);
            }
        }

        /// <summary>
        /// Points the resources at a view list of this test's own.
        /// </summary>
        private ZUiManager ManagerWithViews(string viewsJson)
        {
            // A new GUID per call makes each folder unique, so tests can't read each other's view
            // lists.
            _resources = Path.Combine(Path.GetTempPath(), "fenrino-ui-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_resources, "ui"));
            File.WriteAllText(Path.Combine(_resources, "ui", "views.json"), viewsJson);
            // Set once the file exists; the manager fetched next reads its views from this folder.
            Environment.SetEnvironmentVariable("FENRINO_RESOURCES", _resources);
            return ZNewGlob<ZUiManager>.instance;
        }

        [Fact]
        public void ShowsAndHidesAPopupAndAScreenFromTheViewList()
        {
            ZUiManager ui = ZNewGlob<ZUiManager>.instance;

            // With YesNo buttons, the OK button is left inactive, as the check below shows.
            ZUiBaseWidget popup = ui.ShowPopup(ZUiPopupKey.messageBoxPopup, new Dictionary<string, object>
            {
                { "message", "no such term" }, { "title", "Title" }, { "buttons", ZMessageBoxButtons.YesNo },
            });
            var box = popup.GetComponent<ZUiMessageBoxPopupController>();
            Assert.True(ui.IsPopupShown(ZUiPopupKey.messageBoxPopup));
            Assert.Equal("no such term", popup.transform.Find("_messageText").GetComponent<Text>().text);
            Assert.False(popup.transform.Find("_okButton").gameObject.activeSelf);

            // Clicking No hides the popup, deactivates its object and leaves No as the box's
            // result.
            popup.transform.Find("_noButton").GetComponent<ZButton>().OnPointerClick(null);

            Assert.False(ui.IsPopupShown(ZUiPopupKey.messageBoxPopup));
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(ZDialogResult.No, box.result);

            ui.ShowScreen("result_screen");
            Assert.True(ui.IsScreenShown("result_screen"));
            // The result screen brings along the frames it lists, here only the lobby background
            // frame.
            Assert.Equal(new[] { ZUiFrameKey.lobbyBackgroundFrame }, ui.shownFrames.Select(x => x.uiName));

            // Hiding the screen hides its frames with it.
            ui.HideScreen();
            Assert.False(ui.isScreenShown);
            Assert.Empty(ui.shownFrames);
        }

        [Fact]
        public void OneScreenAtATimeWithItsFramesAndTheWayBack()
        {
            ZUiManager ui = ManagerWithViews(@"{
                ""frames"": [ { ""key"": ""hud"" }, { ""key"": ""back"" } ],
                ""screens"": [ { ""key"": ""a"", ""frames"": [""hud"", ""back""] }, { ""key"": ""b"", ""frames"": [""back""] }, { ""key"": ""c"" } ] }");
            var hidden = new List<string>();
            // Subscribed before any show so the did-hide of "a" is caught when "b" replaces it.
            ui.GetScreen("a").eventDidHide += (sender, context) => hidden.Add(sender.uiName);

            ui.ShowScreen("a");
            ui.ShowScreen("b");
            // A view's did-hide comes at the end of its hide, a frame later.
            Assert.Empty(hidden);
            EngineLoop.Step();

            Assert.Equal(new[] { "a" }, hidden);
            Assert.False(ui.GetScreen("a").gameObject.activeSelf);
            Assert.Equal("b", ui.shownScreen.uiName);
            Assert.Equal("a", ui.previousScreenName);
            // The frames follow the new screen: "hud" goes, while "back", listed by both a and b,
            // stays.
            Assert.Equal(new[] { "back" }, ui.shownFrames.Select(x => x.uiName));

            // Showing the screen already shown is refused.
            Assert.False(ui.TryShowScreen("b"));
            ui.ShowScreen("c");
            // "c" lists no frames, so none remain shown.
            Assert.Empty(ui.shownFrames);

            // Each call steps back through the history: c to b, then b to a.
            ui.ShowPreviousScreen();
            Assert.Equal("b", ui.shownScreen.uiName);
            ui.ShowPreviousScreen();
            Assert.Equal("a", ui.shownScreen.uiName);
            // With no earlier screen and no name given, the call fails; given "c", it shows that
            // screen instead.
            Assert.False(ui.TryShowPreviousScreen(ZUiGroupKey.defaultGroup, null));
            Assert.True(ui.TryShowPreviousScreen(ZUiGroupKey.defaultGroup, "c"));
            Assert.Equal("c", ui.shownScreen.uiName);

            // An unknown key throws rather than being ignored.
            Assert.Throws<KeyNotFoundException>(() => ui.ShowScreen("nowhere"));
        }

        [Fact]
        public void PopupsStackInTheOrderShownAndHideFromAnyPlace()
        {
            ZUiManager ui = ManagerWithViews(@"{ ""popups"": [ { ""key"": ""p1"" }, { ""key"": ""p2"" }, { ""key"": ""p3"" } ] }");
            object hideContext = null;

            // The hide callback receives the context passed to the hide, here "closed".
            ui.ShowPopup("p1", null, (Action<object>)(context => hideContext = context));
            ui.ShowPopup("p2");
            ui.ShowPopup("p3");
            Assert.Equal(new[] { "p1", "p2", "p3" }, ui.shownPopups.Select(x => x.uiName));

            // A popup at the bottom of the stack hides without touching the others; hiding it
            // again returns false.
            Assert.True(ui.TryHidePopup("p1", "closed"));
            Assert.Equal("closed", hideContext);
            Assert.Equal(new[] { "p2", "p3" }, ui.shownPopups.Select(x => x.uiName));
            Assert.False(ui.TryHidePopup("p1"));

            // Showing p2 again moves it to the top of the stack and to the last sibling under its
            // parent, which Unity UI draws above p3.
            ui.ShowPopup("p2", "again");
            Assert.Equal(new[] { "p3", "p2" }, ui.shownPopups.Select(x => x.uiName));
            Assert.Equal("p2", ui.GetPopup("p2").transform.parent.GetChild(ui.GetPopup("p2").transform.parent.childCount - 1).name);

            foreach (ZUiBaseWidget popup in ui.shownPopups)
            {
                ui.HidePopup(popup.uiName);
            }
            Assert.False(ui.isPopupShown);
        }

        [Fact]
        public void AButtonOfTheViewListCallsItsControllerAndTheNamePopupClosesOnlyWithAName()
        {
            // The view list binds ok_button's click to OnOkButtonClicked on the controller it
            // names.
            ZUiManager ui = ManagerWithViews(@"{ ""popups"": [ { ""key"": ""enter_name_popup"",
                ""controllers"": [""ZUiEnterNamePopupController""], ""buttons"": { ""ok_button"": ""OnOkButtonClicked"" } } ] }");
            ZUiBaseWidget popup = ui.ShowPopup(ZUiPopupKey.enterNamePopup);
            var input = popup.transform.Find("_nameInputField").GetComponent<InputField>();
            var ok = popup.transform.Find("ok_button").GetComponent<Button>();

            // A blank name keeps the popup open; " Anna " closes it and is stored trimmed as
            // "Anna".
            input.text = "   ";
            ok.OnPointerClick(null);
            Assert.True(ui.IsPopupShown(ZUiPopupKey.enterNamePopup));

            input.text = " Anna ";
            ok.OnPointerClick(null);
            Assert.False(ui.IsPopupShown(ZUiPopupKey.enterNamePopup));
            Assert.Equal("Anna", popup.GetComponent<ZUiEnterNamePopupController>().enteredName);
        }

        [Fact]
        public void TheLobbysHelpButtonOpensAPopupWhoseHelpButtonShowsItsTextAndBothClose()
        {
            ZUiManager ui = ZNewGlob<ZUiManager>.instance;
            // Uses the game's own list. The lobby's help button opens the settings popup, and its
            // raid help button stacks the help popup above it with the raid text key.
            ui.GetScreen("lobby_screen").transform.Find("_helpButton").GetComponent<Button>().onClick.Invoke();
            Transform settings = ui.GetPopup("settings_popup").transform;
            Assert.True(ui.IsPopupShown("settings_popup"));

            settings.Find("help_raid_button").GetComponent<Button>().onClick.Invoke();
            Transform help = ui.GetPopup(ZUiPopupKey.helpPopup).transform;
            Assert.Equal(new[] { "settings_popup", ZUiPopupKey.helpPopup }, ui.shownPopups.Select(x => x.uiName));
            Assert.Equal("help_raid_text", help.Find("_localizeMessage").GetComponent<Text>().text);

            // Closing the help popup, then the settings popup, empties the stack.
            help.Find("close_button").GetComponent<Button>().onClick.Invoke();
            settings.Find("close_button").GetComponent<Button>().onClick.Invoke();
            Assert.False(ui.isPopupShown);
        }

        [Fact]
        public void EveryKeyOfTheViewListOpensAndHidesWithoutError()
        {
            // The settings that popups read (the level-up popup reads the level table).
            using var settings = new FenriNo.Tests.Profile.ProfileTestBed();
            // The league data the league manager asks for at the start (the league screen and popups read it).
            settings.profile.progress.level = 3;
            // Joining the league system raises league-updated events; the last one becomes the
            // league manager's data.
            settings.Join(new FenriNo.AppLogic.League.Server.Profile.ZProfileSystemLeague());
            ZLeagueManager.instance.leagueData = settings.Events<ZProfileEventLeagueUpdated>().Last();
            // The player's profile, which the lobby's managers read once it is set; the chest action popup shows its chest slot.
            settings.profile.chest.slots.Add(new FenriNo.AppLogic.Chest.Common.Profile.ZProfileDataChestSlot { chestType = "wooden", state = FenriNo.AppLogic.Chest.Common.Profile.ZProfileDataChestSlot.State.LockedAndLoaded });
            ZNewGlob<FenriNo.Profile.ZProfileManager>.instance.Set(settings.profile);
            ZUiManager ui = ZNewGlob<ZUiManager>.instance;
            // The frames after the scene's load, in which the views' start (the PvE map's build) runs.
            EngineLoop.Run(3);
            // Failures are collected per key, so one run reports every view that throws instead of
            // stopping at the first.
            var failures = new List<string>();

            // The run's screen opens in a run only (its HUD shows the hero): the gameplay test shows it.
            foreach (string key in ui.allScreensNames.Where(x => x != "game_screen"))
            {
                // Each screen is hidden right after showing, so the next one starts from no shown
                // screen.
                Try(failures, key, () => { ui.ShowScreen(key); ui.HideScreen(); });
            }

            // The data a popup is always shown with.
            var contexts = new Dictionary<string, object>
            {
                { ZUiPopupKey.messageBoxPopup, new Dictionary<string, object> { { "message", "m" }, { "title", "t" }, { "buttons", ZMessageBoxButtons.Ok } } },
                { ZUiPopupKey.hintPopup, new Dictionary<string, object> { { "hint", "h" }, { "target", new GameObject("target").GetComponent<RectTransform>() }, { "align", TextAnchor.MiddleLeft } } },
                { ZUiPopupKey.dialogPopup, new Dictionary<string, object> { { "dialog_id", "tutorial_dialog_1" } } },
                { ZUiPopupKey.tutorialTooltipPopup, "tooltip_1" },
                { ZUiPopupKey.levelUpPopup, 2 },
                { "location_unlocked_popup", "castle" },
                { ZUiPopupKey.chestActionPopup, 0 },
                { "not_enough_gold_popup", new Dictionary<string, int> { { "gold", 100 }, { "price", 5 } } },
                { "not_enough_power_ups_popup", new Dictionary<string, int> { { "powerUp", 0 }, { "count", 1 }, { "price", 20 } } },
                { ZUiPopupKey.leagueNewRankPopup, new List<int> { 5, 2 } },
                { ZUiPopupKey.upgradePopup, "slime_2" },
                { "ritual_popup", 12 },
                { "not_enough_chips_popup", new Dictionary<string, object> { { "chips_type", "slime" }, { "chips_number", 3 } } },
            };

            foreach (string key in ui.allPopupsNames)
            {
                object context;
                // Popups without an entry get a null context, since TryGetValue leaves context at
                // its default.
                contexts.TryGetValue(key, out context);
                Try(failures, key, () => { ui.ShowPopup(key, context); ui.HidePopup(key); });
            }

            // Each entry reads "key: ExceptionType message".
            Assert.Empty(failures);
            Assert.Contains(ZUiPopupKey.splashPopup, ui.allPopupsNames);
            Assert.Contains(ZUiFrameKey.lobbyHudFrame, ui.allFramesNames);
            // Every view that was opened was hidden again.
            Assert.False(ui.isScreenShown || ui.isPopupShown);
        }

        /// <summary>
        /// Catches every exception so the loops go on to the remaining keys.
        /// </summary>
        private static void Try(List<string> failures, string key, Action open)
        {
            try
            {
                open();
            }
            catch (Exception e)
            {
                failures.Add(key + ": " + e.GetType().Name + " " + e.Message);
            }
        }
    }
}
