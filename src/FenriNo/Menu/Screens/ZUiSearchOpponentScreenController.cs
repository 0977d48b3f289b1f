/*
 * Controls the opponent search screen, which shows gameplay mode settings through opponent widgets
 * and lets the player attack, skip or go back. On show it blurs the lobby background, shows the
 * skip group and prices a skip at ten gold per level. It then either runs a search job when the
 * context is true or uses settings passed as context. A successful paid skip swaps between two
 * widgets with a move animation. Attacking hands the settings to the break-in screen and opens it;
 * each button raises its event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.Common.Managers;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Frames;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Screens
{
	public class ZUiSearchOpponentScreenController : ZUiBaseWidget
	{
		[Header("Buttons")]
		[SerializeField]
		private ZButton _skipButton;
		[SerializeField]
		private GameObject _skipGroup;
		
		[SerializeField]
		private ZButton _attackButton;
		[SerializeField]
		private ZButton _backButton;

		[SerializeField]
		private ZUiSearchOpponentWidget[] _searchOpponentWidget;

		[SerializeField]
		private ZAction _moveAction;
		[SerializeField]
		private ZAspectAction _aspectAction;
		[SerializeField] 
		private Text _skipOpponentGoldValueText;
		/// <summary>
		/// Cost of one skip, set on each show as 10 times the current level; e.g. level 7 costs 70.
		/// </summary>
		private int _skipOpponentGoldValue;

		private ZAction _currentAction;
		private bool _isSkipGroupShown;

		private ZGameplayModeSettings _gameplayModeSettings;

		/// <summary>
		/// Index of the widget currently on screen; each successful skip alternates it between 0
		/// and 1.
		/// </summary>
		private int _currentWidgetIndex;
		private Coroutine _skipCoroutine;

		private string _previousScreen;

		public event System.Action eventBattleButtonClicked;
		public event System.Action eventSkipButtonClicked;
		public event System.Action eventBackButtonClicked;

		public ZGameplayModeSettings gameplayModeSettings
		{
			get { return _gameplayModeSettings; }
			// Every assignment pushes the settings into the current widget, so _currentWidgetIndex
			// must already point at the widget meant to show them.
			set
			{
				_gameplayModeSettings = value;
				UpdateDungeonSettings();
			}
		}

		public ZButton skipButton { get { return _skipButton; } }

		public bool isSkipGroupShown
		{
			set
			{
				_isSkipGroupShown = value;

				_skipGroup.SetActive(_isSkipGroupShown);
			}
			get { return _isSkipGroupShown; }
		}

		public ZButton attackButton { get { return _attackButton; } }

		public ZButton backButton 
		{ 
			get { return _backButton; }
		}

		protected override void DoWillShow(object context)
		{
			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			isSkipGroupShown = true;

			_skipOpponentGoldValue = 10 * ZNewGlob<ZProgressManager>.instance.currentLevel;
			_skipOpponentGoldValueText.text = ZMenuUtils.GetString(_skipOpponentGoldValue);
			
			if (context is bool && (bool)context)
			{
				StartCoroutine(CoSearchOpponent());
			}
			else if (context is ZGameplayModeSettings)
			{
				gameplayModeSettings = context as ZGameplayModeSettings;
			}

			// The break-in screen is never stored as the back target, so coming back from it still
			// returns to the screen before the search; an empty name also keeps the old value.
			if (!string.IsNullOrEmpty(ZNewGlob<ZUiManager>.instance.previousScreenName) && ZNewGlob<ZUiManager>.instance.previousScreenName != "brake_in_dungeon_screen")
			{
				_previousScreen = ZNewGlob<ZUiManager>.instance.previousScreenName;
			}
		}

		protected override void DoWillHide()
		{
			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
		}

		public void OnAttackButtonClicked()
		{
			StartCoroutine(CoAttack());
		}

		public void OnSkipButtonClicked()
		{
			// A skip already in progress is not restarted, but the skip event is still raised on
			// every click.
			if (_skipCoroutine == null)
			{
				_skipCoroutine = StartCoroutine(CoSkipOpponent());
			}

			if (eventSkipButtonClicked != null)
			{
				eventSkipButtonClicked();
			}
		}

		public void OnBackButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowScreen(_previousScreen);

			if (eventBackButtonClicked != null)
			{
				eventBackButtonClicked();
			}
		}

		private IEnumerator CoSearchOpponent()
		{
			ZJobSearchOpponent job = new ZJobSearchOpponent();
			yield return this.ScheduleAndWaitJob(job);
			if (job.ans.isSuccessful)
			{
				gameplayModeSettings = job.ans.gameplayModeSettings;
				foreach (ZUiSearchOpponentWidget searchOpponentWidget in _searchOpponentWidget)
				{
					searchOpponentWidget.PlayEffects(gameplayModeSettings);
				}
			}
		}

		private IEnumerator CoMove(int currentIndex, int nextIndex)
		{
			foreach (ZUiSearchOpponentWidget searchOpponentWidget in _searchOpponentWidget)
			{
				searchOpponentWidget.StopEffects();
			}

			// The move action receives the outgoing and incoming widget objects under the keys
			// target_hide and target_show.
			_currentAction = _aspectAction.PlayAction(_moveAction, new KeyValuePair<string, object>[]
				                 {
					                 new KeyValuePair<string, object>("target_hide", _searchOpponentWidget[currentIndex].gameObject),
					                 new KeyValuePair<string, object>("target_show", _searchOpponentWidget[nextIndex].gameObject)
				                 });

			yield return this.WaitAction(_currentAction);

			foreach (ZUiSearchOpponentWidget searchOpponentWidget in _searchOpponentWidget)
			{
				searchOpponentWidget.PlayEffects(gameplayModeSettings);
			}
		}

		private IEnumerator CoSkipOpponent()
		{
			// All buttons and the HUD gems widget are disabled while the job and animation run,
			// and re-enabled afterwards whether or not the job succeeded.
			_skipButton.interactable = false;
			_attackButton.interactable = false;
			_backButton.interactable = false;
			var lobbyHudFrame = ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyHudFrame);
			ZUiLobbyHudFrameController lobbyHudFrameController = lobbyHudFrame.GetComponent<ZUiLobbyHudFrameController>();
			lobbyHudFrameController.gemsWidget.isInteractable = false;
			ZJobSkipOpponent job = new ZJobSkipOpponent(_skipOpponentGoldValue);
			yield return this.ScheduleAndWaitJob(job);
			if (job.ans.isSuccessful)
			{
				int prevWidgetIndex = _currentWidgetIndex;
				// Alternates between the two widgets: index 0 becomes 1 and 1 becomes 0. The index
				// is updated before the settings are assigned, so the setter writes them into the
				// incoming widget.
				int currentWidgetIndex = _currentWidgetIndex = (_currentWidgetIndex + 1) % 2;
				gameplayModeSettings = job.ans.gameplayModeSettings;
				ZNewGlob<ZSfxManager>.instance.Play ("btn_skip");
				yield return CoMove(prevWidgetIndex, currentWidgetIndex);
			}

			_skipButton.interactable = true;
			_attackButton.interactable = true;
			_backButton.interactable = true;
			lobbyHudFrameController.gemsWidget.isInteractable = true;
			_skipCoroutine = null;
		}

		private IEnumerator CoAttack()
		{
			ZNewGlob<ZSfxManager>.instance.Play("btn_tap_battle");
			
			// The break-in screen is set up with the chosen settings before it is shown, with one
			// frame in between.
			var brakeInDungeon = ZUiWidgetsUtility.GetScreenController<ZUiBrakeInDungeonScreenController>("brake_in_dungeon_screen");
			brakeInDungeon.Setup(gameplayModeSettings);
			yield return null;
			ZNewGlob<ZUiManager>.instance.ShowScreen("brake_in_dungeon_screen");

			if (eventBattleButtonClicked != null)
			{
				eventBattleButtonClicked();
			}
		}

		/// <summary>
		/// Only the widget at the current index receives the settings; the other keeps what it had.
		/// </summary>
		private void UpdateDungeonSettings()
		{
			_searchOpponentWidget[_currentWidgetIndex].UpdateDungeonSettings(gameplayModeSettings);
		}
	}
}
