/*
 * Turns UI activity into analytics events. It maps screen, frame and popup names to event names,
 * hooks the show and hide events of the matching widgets in each loaded scene, and listens to
 * named game events and to button events of several screen controllers. DoBegin fills the maps and
 * subscriptions and runs setup for the active scene. Each later scene load first unhooks the
 * previous widgets through Cleanup, then CoSetup waits until the UI manager reports the scene set
 * up before hooking. The mode from the last game_started event feeds the gameplay back-button and
 * result-screen handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Popups;
using FenriNo.Settings.Gameplay;
using FenriNo.Settings;
using FenriNo.AppLogic.Analytics.Ext;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Consumables.Common;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Offer.Client;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Pvp.Common;
using FenriNo.AppLogic.Pve.Common;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pve.Client.Ui;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Analytics.Tracker {
public class ZAnalyticsTrackerUi : ZAnalyticsTrackerT<ZAnalyticsEventUi> {
	/// <summary>
	/// Widgets hooked in the current scene, kept so Cleanup can detach exactly those handlers.
	/// </summary>
	private List<ZUiScreen> _sceneScreens = new List<ZUiScreen>();
	private List<ZUiFrame> _sceneFrames = new List<ZUiFrame>();
	private List<ZUiPopup> _scenePopups = new List<ZUiPopup>();
	/// <summary>
	/// Each map goes from a widget's uiName to an event name. CoSetup hooks only widgets whose
	/// names are keys, which is why the open handlers can index these maps directly.
	/// </summary>
	private Dictionary<string, string> _framesOpen;
	private Dictionary<string, string> _screensOpen;
	private Dictionary<string, string> _popupsOpen;
	/// <summary>
	/// Both keys also appear in _popupsOpen, which matters because only popups from _popupsOpen get
	/// eventWillHide hooked.
	/// </summary>
	private Dictionary<string, string> _popupsHidden;
	/// <summary>
	/// Stays None until a game_started event arrives.
	/// </summary>
	ZGameplayModeType _gameType = ZGameplayModeType.None;

	protected override void DoBegin () {
		_framesOpen = new Dictionary<string, string> {
			{ZUiFrameKey.gameHudFrame, "gameplay_screen_opened"},
		};

		_screensOpen = new Dictionary<string, string> {
			{"lobby_screen", "lobby_screen_opened"},
			{"result_screen", "result_pvp_screen_opened"},
			{"brake_in_dungeon_screen", "breakin_screen_opened"},
		};

		_popupsOpen = new Dictionary<string, string> {
			{ZUiPopupKey.shopPopup, "store_screen_opened"},
			{ZUiPopupKey.loadingPopup, "loading_starts"},
			{"not_enough_keys_popup", "not_enough_keys_popup_shown"},
			{"not_enough_power_ups_popup", "not_enough_boost_popup_shown"},
			{ZUiPopupKey.leagueFinishPopup, "league_end_popup_shown"},
			{ZUiPopupKey.leaguePromotionPopup, "league_demotion_promotion_popup_shown"},
			{ZUiPopupKey.upgradePopup, "dungeon_upgrade_finished_popup_shown"}
		};

		_popupsHidden = new Dictionary<string, string> {
			{ZUiPopupKey.loadingPopup, "loading_finished"},
			{"not_enough_power_ups_popup", "not_enough_boost_closed"}
		};

		this.SubscribeEvent ("game_started", OnGameStarted);
		this.SubscribeEvent ("defence_close_button_clicked", OnDefenceCloseButtonClicked);
		this.SubscribeEvent ("retrieve_button_clicked", OnRetrieveButtonClicked);
		this.SubscribeEvent ("revenge_button_clicked", OnRevengeButtonClicked);
		this.SubscribeEvent ("shop_back_button_clicked", OnShopButtonClicked);
		this.SubscribeEvent ("no_internet_connection_popup", OnNoInternetConnectionPopupShown);
		this.SubscribeEvent ("inactivity_popup_shown", OnInactivityPopupShown);
		this.SubscribeEvent ("inactivity_popup_game_reloaded", OnInactivityPopupGameReloaded);
		this.SubscribeEvent ("bought_boost_by_gems", OnBoughtBoostByGems);

		SceneManager.sceneLoaded += OnSceneLoaded;
		// sceneLoaded fires only for scenes loaded after subscribing, so the already active scene
		// is set up by hand.
		OnSceneLoaded (SceneManager.GetActiveScene (), LoadSceneMode.Single);
	}

	protected override void DoEnd () {
		Cleanup ();
		SceneManager.sceneLoaded -= OnSceneLoaded;
		_framesOpen.Clear ();
		_screensOpen.Clear ();
		_popupsOpen.Clear ();
		_popupsHidden.Clear ();

		this.TryUnsubscribeEvent ("game_started", OnGameStarted);
		this.TryUnsubscribeEvent ("defence_close_button_clicked", OnDefenceCloseButtonClicked);
		this.TryUnsubscribeEvent ("retrieve_button_clicked", OnRetrieveButtonClicked);
		this.TryUnsubscribeEvent ("revenge_button_clicked", OnRevengeButtonClicked);
		this.TryUnsubscribeEvent ("shop_back_button_clicked", OnShopButtonClicked);
		this.TryUnsubscribeEvent ("no_internet_connection_popup", OnNoInternetConnectionPopupShown);
		this.TryUnsubscribeEvent ("inactivity_popup_shown", OnInactivityPopupShown);
		this.TryUnsubscribeEvent ("inactivity_popup_game_reloaded", OnInactivityPopupGameReloaded);
		this.TryUnsubscribeEvent ("bought_boost_by_gems", OnBoughtBoostByGems);
	}

	void OnSceneLoaded (Scene scene, LoadSceneMode mode) {
		// Unhooking first matters because a widget hooked again without it would report each show
		// twice.
		Cleanup ();
		StartCoroutine (CoSetup ());
	}

	void Cleanup () {
		Array.ForEach (_sceneScreens.ToArray (), (screen) => {
			screen.eventDidShow -= OnScreenOpened;
		});
		Array.ForEach (_sceneFrames.ToArray (), (frame) => {
			frame.eventDidShow -= OnFrameOpened;
		});
		Array.ForEach (_scenePopups.ToArray (), (popup) => {
			popup.eventWillShow -= OnPopupOpened;
			popup.eventWillHide -= OnPopupHidden;
			// Hint popups are in this list with only eventDidShow attached, and removing a
			// delegate that was never added is a no-op for C# events, so one loop serves every
			// popup.
			popup.eventDidShow -= OnHintPopupOpened;
		});
		_sceneFrames.Clear ();
		_scenePopups.Clear ();
		_sceneScreens.Clear ();
	}

	IEnumerator CoSetup () {

		// wait all UIs of new scene are setuped
		yield return new WaitWhile (() => {
			// WaitWhile re-checks this every frame until the UI manager reports the active scene's
			// widgets set up, so GetScreen and the others below find them.
			return ZNewGlob<ZUiManager>.instance.IsSetuped (SceneManager.GetActiveScene ().name) == false;
		});

		// screens
		foreach (var pair in _screensOpen) {
			// Names missing from the current scene are skipped, so each scene hooks only the
			// mapped widgets it actually has.
			if (ZNewGlob<ZUiManager>.instance.allScreensNames.Any (x => x == pair.Key)) {
				var screen = ZNewGlob<ZUiManager>.instance.GetScreen (pair.Key);
				screen.eventDidShow += OnScreenOpened;
				_sceneScreens.Add (screen);
			}
		}

		// frames
		foreach (var pair in _framesOpen) {
			if (ZNewGlob<ZUiManager>.instance.allFramesNames.Any (x => x == pair.Key)) {
				var frame = ZNewGlob<ZUiManager>.instance.GetFrame (pair.Key);
				frame.eventDidShow += OnFrameOpened;
				_sceneFrames.Add (frame);
			}
		}

		// save popups
		foreach (var pair in _popupsOpen) {
			if (ZNewGlob<ZUiManager>.instance.allPopupsNames.Any (x => x == pair.Key)) {
				var popup = ZNewGlob<ZUiManager>.instance.GetPopup (pair.Key);
				popup.eventWillShow += OnPopupOpened;
				popup.eventWillHide += OnPopupHidden;
				_scenePopups.Add (popup);
			}
		}

		// custom controllers
		var pveMapController = ZUiWidgetsUtility.GetScreenController<ZUiPveMapScreenController> ("pve_screen");
		if (pveMapController != null) {
			// Removing before adding keeps a single subscription if CoSetup runs again while the
			// same controller object survives, because Cleanup does not detach these controller
			// handlers.
			pveMapController.eventRaidButtonClicked -= OnPvpButtonClicked;
			pveMapController.eventRaidButtonClicked += OnPvpButtonClicked;
		}

		var searchOpponentController = ZUiWidgetsUtility.GetScreenController<ZUiSearchOpponentScreenController> ("search_opponent_screen");
		if (searchOpponentController != null) {
			searchOpponentController.eventBattleButtonClicked -= OnBattleButtonClicked;
			searchOpponentController.eventBattleButtonClicked += OnBattleButtonClicked;
			searchOpponentController.eventBackButtonClicked -= OnSearchOpponentBackButtonClicked;
			searchOpponentController.eventBackButtonClicked += OnSearchOpponentBackButtonClicked;
			searchOpponentController.eventSkipButtonClicked -= OnSearchOpponentSkipButtonClicked;
			searchOpponentController.eventSkipButtonClicked += OnSearchOpponentSkipButtonClicked;
		}

		var brakeInController = ZUiWidgetsUtility.GetScreenController<ZUiBrakeInDungeonScreenController> ("brake_in_dungeon_screen");
		if (brakeInController != null) {
			brakeInController.eventBreakInBackButtonClicked -= OnBreakInBackButtonClicked;
			brakeInController.eventBreakInBackButtonClicked += OnBreakInBackButtonClicked;
		}

		var upgradeController = ZUiWidgetsUtility.GetScreenController<ZUiUpgradesScreenController> ("upgrade_room_objects_screen");
		if (upgradeController != null) {
			upgradeController.eventOnTestDungeonButtonClicked -= OnTestDungeonButtonClicked;
			upgradeController.eventOnTestDungeonButtonClicked += OnTestDungeonButtonClicked;
		}

		var resultController = ZUiWidgetsUtility.GetScreenController<ZUiResultScreenController> ("result_screen");
		if (resultController != null) {
			// The same remove-then-add pattern, applied to a UnityEvent listener, keeps one
			// OnResultOkButtonClicked listener per button.
			resultController.okButton.onClickEnd.RemoveListener (OnResultOkButtonClicked);
			resultController.okButton.onClickEnd.AddListener (OnResultOkButtonClicked);
		}

		var gameplayHudController = ZUiWidgetsUtility.GetFrameController<ZUiGameplayHudFrameController> (ZUiFrameKey.gameHudFrame);
		if (gameplayHudController != null) {
			gameplayHudController.eventBackButtonClicked -= OnGameplayBackButtonClicked;
			gameplayHudController.eventBackButtonClicked += OnGameplayBackButtonClicked;
		}

		// The hint popup is hooked on eventDidShow only and added to _scenePopups so the next
		// Cleanup unhooks it.
		if (ZNewGlob<ZUiManager>.instance.allPopupsNames.Any (x => x == ZUiPopupKey.hintPopup)) {
			var hintPopupController = ZNewGlob<ZUiManager>.instance.GetPopup (ZUiPopupKey.hintPopup);
			hintPopupController.eventDidShow += OnHintPopupOpened;
			_scenePopups.Add (hintPopupController);
		}
	}

	void SubscribeOnPopupEvents (IEnumerable<string> popupNames, Action<ZUiBaseWidget> action) {
		foreach (string key in popupNames) {
			var popup = ZNewGlob<ZUiManager>.instance.GetPopup (key);
			action (popup);
		}
	}

	void OnGameStarted (ZEventContext context) {
		// The context must carry a ZGameplayModeSettings under gameplay_mode_settings, and only
		// its type is kept.
		_gameType = context.GetValue<ZGameplayModeSettings> ("gameplay_mode_settings").type;
	}

	void OnScreenOpened (ZUiBaseWidget target, object context) {
		// For example, lobby_screen showing tracks lobby_screen_opened.
		TrackEvent (_screensOpen [((ZUiScreen)target).uiName]);
	}

	void OnPopupOpened (ZUiBaseWidget target, object context) {

		// The shop event adds opened_from, set to the uiName of the screen shown when the popup
		// opens.
		if (((ZUiPopup)target).uiName == ZUiPopupKey.shopPopup) {

			Dictionary<string, object> contextDict = new Dictionary<string, object> ();
			contextDict.Add ("opened_from", ZNewGlob<ZUiManager>.instance.shownScreen.uiName);
			TrackEvent (_popupsOpen [((ZUiPopup)target).uiName], contextDict);

		} else if (((ZUiPopup)target).uiName == "not_enough_power_ups_popup") {

			// The show context must be a Dictionary<string, int> holding a powerUp entry, and the
			// int is cast to ZGpPowerUpType so the parameter carries the enum value.
			var contextDict = context as Dictionary<string, int>;
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add ("powerup_type", (ZGpPowerUpType)contextDict ["powerUp"]);
			TrackEvent (_popupsOpen [((ZUiPopup)target).uiName], param);

		} else if (((ZUiPopup)target).uiName == ZUiPopupKey.upgradePopup) {
			
			// The context's string form is an upgrade id, and the upgrade table must contain it
			// because the group is read straight from Find's result.
			ZUpgradeGroup group = ZNewGlob<ZUpgradesManager>.instance.upgradesTable.items.
			Find ((ZUpgradeSettings x) => x.id == context.ToString ()).group;
			
			// The dungeon event is tracked when the upgrade belongs to the Dungeon group and is
			// not the one the manager reports as executing for that group. The name is written
			// here rather than read from _popupsOpen.
			if (ZNewGlob<ZUpgradesManager>.instance.GetExecutingUpgradeId (ZUpgradeGroup.Dungeon) != context.ToString () &&
			    group == ZUpgradeGroup.Dungeon) {
				TrackEvent ("dungeon_upgrade_finished_popup_shown");
			
			} else if (ZNewGlob<ZUpgradesManager>.instance.GetExecutingUpgradeId (ZUpgradeGroup.Dungeon) != context.ToString () &&
			           group == ZUpgradeGroup.Dungeon) {
				TrackEvent ("king_upgrade_finished_popup_shown");
			}
		} else {
			// All other mapped popups track their mapped name with no parameters, for example
			// loadingPopup gives loading_starts.
			TrackEvent (_popupsOpen [((ZUiPopup)target).uiName]);
		}
	}

	void OnPopupHidden (ZUiBaseWidget target, object context) {
		string popupName = ((ZUiPopup)target).uiName;
		// eventWillHide is hooked on every popup from _popupsOpen, but only the ones in
		// _popupsHidden have a hide event, so the rest are ignored.
		if (_popupsHidden.ContainsKey (popupName)) {
			TrackEvent (_popupsHidden [popupName]);
		}
	}

	void OnFrameOpened (ZUiBaseWidget target, object context) {
		TrackEvent (_framesOpen [((ZUiFrame)target).uiName]);
	}

	void OnPvpButtonClicked () {
		TrackEvent ("pvp_button_pressed");
	}

	void OnDungeonEnteranceButtonClicked () {
		TrackEvent ("dungeon_enterance_button_pressed");
	}

	void OnBattleButtonClicked () {
		TrackEvent ("battle_button_pressed");
	}

	void OnSearchOpponentSkipButtonClicked () {
		TrackEvent ("skip_button_pressed");
	}

	void OnSearchOpponentBackButtonClicked () {
		TrackEvent ("search_opponent_back_button_pressed");
	}

	void OnBreakInBackButtonClicked () {
		TrackEvent ("break_in_back_button_pressed");
	}

	void OnGameplayBackButtonClicked () {
		// Only defence modes track this, judged by the mode stored at the last game_started.
		if (_gameType == ZGameplayModeType.PvpDefence || _gameType == ZGameplayModeType.PveDefence) {
			TrackEvent ("defence_back_button_pressed");
		}
	}

	void OnShopButtonClicked (ZEventContext context) {
		TrackEvent ("shop_close_button_pressed");
	}

	void OnTestDungeonButtonClicked () {
		TrackEvent ("test_dungeon_button_pressed");
	}

	void OnResultOkButtonClicked () {
		// The mode goes out as its enum name, which is "None" if no game_started event has been
		// seen.
		Dictionary<string, object> contextDict = new Dictionary<string, object> {
			{ "game_mode", _gameType.ToString()}
		};
		TrackEvent ("result_screen_ok_button_pressed", contextDict);

	}

	void OnRetrieveButtonClicked (ZEventContext context) {
		// TryGetContextParams returns null for a context without keys, so the event may be tracked
		// without parameters.
		TrackEvent ("defence_screen_retreive_button_pressed", this.TryGetContextParams (context));
	}

	void OnRevengeButtonClicked (ZEventContext context) {
		TrackEvent ("defence_screen_revenge_button_pressed", this.TryGetContextParams (context));
	}

	void OnBoughtBoostByGems (ZEventContext context) {
		TrackEvent ("not_enough_boost_purchased", this.TryGetContextParams (context));
	}

	void OnNoInternetConnectionPopupShown (ZEventContext context) {
		TrackEvent ("internet_connection_lost_popup_shown");
	}
	
	void OnInactivityPopupShown (ZEventContext context) {
		TrackEvent ("inactivity_popup_shown");
	}

	void OnInactivityPopupGameReloaded (ZEventContext context) {
		TrackEvent ("inactivity_popup_game_reloaded");
	}

	void OnDefenceCloseButtonClicked (ZEventContext context) {
		this.TrackEvent ("defence_screen_close_button_pressed");	
	}

	private void OnHintPopupOpened (ZUiBaseWidget target, object context) {
		// The show context must be a Dictionary<string, object> with a hint entry, which is sent
		// as hint_id.
		var dict = new Dictionary<string, object> {
			{"hint_id", ((Dictionary<string, object>)context) ["hint"] }
		};

		this.TrackEvent ("hint_shown", dict);
	}
}
}
