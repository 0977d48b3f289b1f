/*
 * Drives the main lobby screen: it keeps a set of updatable widget components refreshed, starts
 * the job that shows pending lobby events, and exposes buttons, navigation handlers and lobby
 * animations to other code. At init it builds two job strategies, a first-visit one and an
 * always-true one, and registers both with the strategy resolver whenever a profile_set event
 * arrives. Showing refreshes the widgets and asks the resolver for an events job. After did-show,
 * a coroutine repeats the refresh and the appLogic bus handlers are registered, and hiding stops
 * both. The reveal animation and the lobby_screen_opened event are tied together through the shown
 * and revealed flags, while a list of dialog ids is kept for other code to add to, query and
 * clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Chest.Client.Ui;
using FenriNo.AppLogic.Chest.Common;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.AppLogic.Leaderboard.Client;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Profile.Client;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Tutorial.Client;
using FenriNo.AppLogic.Tutorial.Common;
using FenriNo.AppLogic.Ritual.Common;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Job;
using FenriNo.Menu.Jobs;
using FenriNo.Menu.Strategy;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.AppLogic.Consumables.Common;
using JalriNor.Model;
using FenriNo.AppLogic.Pve.Common;
using FenriNo.AppLogic.Leaderboard.Common;
using FenriNo.AppLogic.Tutorial.Common.Logic;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Client;
using Debug = JalriNor.Global.ZDebug;
using FenriNo.AppLogic.Analytics.Client;
using FenriNo.AppLogic.League.Client;
using FenriNo.AppLogic.League.Common.Profile;

namespace FenriNo.Menu.Screens
{
	/// <summary>
	/// Main lobby. While shown it handles five profile events, and each of them rechecks for
	/// pending lobby events.
	/// </summary>
	public class ZUiLobbyScreenController : ZUiBaseWidget,
	ZIEventHandler<ZProfileEventRitualCompleted>,
	ZIEventHandler<ZProfileEventUpgradeCompleted>,
	ZIEventHandler<ZProfileEventLevelChanged>,
	ZIEventHandler<ZProfileEventDefenceUnsealingCompleted>,
	ZIEventHandler<ZProfileEventLeagueRewardsConsumed>
	{
		/// <summary>
		/// The ritual, hero, league and defence events are raised only after the matching click
		/// handler has requested its screen or popup.
		/// </summary>
		public event Action eventRitualClicked;
		public event Action eventUpgradeObjectsClicked;
		public event Action eventUpgradeHeroClicked;
		public event Action eventLeagueButtonClicked;
		public event Action eventDefenceResultsClicked;

		//
		// Property
		//
		public Action throneClickHandler { get; set; }

		public ZButton helpButton
		{
			get
			{
				return _helpButton;
			}
		}

		public ZButton raidButton
		{
			get
			{
				return _raidButton;
			}
		}

		public ZButton leaguesButton
		{
			get
			{
				return _leaguesButton;
			}
		}

		public ZButton leagueKingsButton
		{
			get
			{
				return _leagueKingsButton;
			}
		}

		public ZUiChestMachineLobbyWidget chestMashineLobbyWidget
		{
			get
			{
				return _chestMashineLobbyWidget;
			}
		}

		/// <summary>
		/// Built once on first read from every component on the updatable widgets that implements
		/// ZIUpdatable, then cached, so later changes to _updatableWidgets are not seen.
		/// </summary>
		public ZIUpdatable[] updatableObjects
		{
			get
			{
				if (_updatableObjects == null)
				{
					_updatableObjects = _updatableWidgets.SelectMany(t => t.GetComponents(typeof(Component))).OfType<ZIUpdatable>().ToArray();
				}

				return _updatableObjects;
			}
		}

		//
		// Inspector Fields
		//

		[SerializeField]
		private float _widgetsUpdateRate;

		[SerializeField]
		private ZButton _helpButton;

		[SerializeField]
		private ZButton _leagueKingsButton;

		[SerializeField]
		private ZButton _raidButton;

		[SerializeField]
		private ZButton _leaguesButton;

		[SerializeField]
		private ZUiChestMachineLobbyWidget _chestMashineLobbyWidget;

		[SerializeField]
		private ZUiBaseWidget[] _updatableWidgets;

		[Space(2F), Header("Actions")]

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _fadeUpAction;

		[SerializeField]
		private ZAction _fadeDownAction;

		[SerializeField]
		private ZAction _appearHeroAction;

		[SerializeField]
		private ZAction _takeThroneAction;

		[SerializeField]
		private ZAction _appearOpponentAction;

		[SerializeField]
		private ZAction _stealOrbAction;

		[SerializeField]
		private ZAction _stealOrbFailAction;

		[SerializeField]
		private ZAction _revealAction;

	    /// <summary>
	    /// True between did-show and will-hide; Reveal waits on it before finishing.
	    /// </summary>
	    private bool _isShown;
		private ZJobStrategy _firstLobbyVisitStrategy;
		private ZJobStrategy _lobbyVisitStrategy;

		/// <summary>
		/// The last events job scheduled; a new one is requested only after this one is fetched.
		/// </summary>
		private ZIJob _jobShowEvents;

		private ZIUpdatable[] _updatableObjects;

		private Coroutine _coroutineUpdateWidgets;

		/// <summary>
		/// Set once the first reveal finishes; from then on each did-show sends lobby_screen_opened
		/// itself.
		/// </summary>
		private bool _lobbyRevealed;

		/// <summary>
		/// Dialog ids in insertion order; duplicates are allowed, and RemoveDialog drops every
		/// copy.
		/// </summary>
		private List<string> _dialogs;

		//
		// Init
		//

		protected override void DoInit()
		{
			// The general strategy's condition is always true; which strategy the resolver hands
			// out is left to it and to the priorities given at registration.
			_firstLobbyVisitStrategy = new ZJobStrategy(new ZFirstLobbyVisitCondition(),
				() => new ZJobShowFirstLobbyEvents());

			_lobbyVisitStrategy = new ZJobStrategy(new ZConditionSimple(true),
				() => new ZJobShowLobbyEvents());

			// Registration waits for each profile_set event rather than happening at init.
			this.SubscribeEvent("profile_set", eventContext =>
			{
				ZNewGlob<ZJobStrategyResolver>.instance.Add(_firstLobbyVisitStrategy, ZStrategyPriority.firstLobbyVisit);
				ZNewGlob<ZJobStrategyResolver>.instance.Add(_lobbyVisitStrategy, ZStrategyPriority.lobbyVisit);
			});

			_dialogs = new List<string>();
		}

		//
		// View Controller
		//

		protected override void DoWillShow(object context)
		{
			Array.ForEach(updatableObjects, x => x.UpdateState());

			CheckLobbyEvents();
			UpdateWidgets();
		}

		protected override void DoDidShow(object context)
		{
		    _isShown = true;
            // Keeps the handle so DoWillHide can stop this exact coroutine.
            _coroutineUpdateWidgets = StartCoroutine(CoUpdateWidgets());

		    // Handlers are registered only while the screen is shown and removed in DoWillHide, so
		    // profile events while hidden do not trigger a lobby events check.
		    ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventRitualCompleted>(this);
		    ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventUpgradeCompleted>(this);
		    ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLevelChanged>(this);
		    ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
		    ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);

            // On the first visit this is skipped, and Reveal sends the event after its animation
            // instead, so the event goes out once per showing.
            if (_lobbyRevealed)
            {
                this.SendEvent("lobby_screen_opened",
                    "previous_screen", ZNewGlob<ZUiManager>.instance.previousScreenName);
            }
		}

		protected override void DoWillHide()
		{
		    _isShown = false;
            StopCoroutine(_coroutineUpdateWidgets);

		    ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventRitualCompleted>(this);
		    ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventUpgradeCompleted>(this);
		    ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLevelChanged>(this);
		    ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventDefenceUnsealingCompleted>(this);
		    ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventLeagueRewardsConsumed>(this);
		}

	    //
	    // Handler
	    //

	    public void Handle(ZProfileEventRitualCompleted message)
	    {
	        CheckLobbyEvents();
	    }

	    public void Handle(ZProfileEventUpgradeCompleted message)
	    {
	        CheckLobbyEvents();
	    }

	    public void Handle(ZProfileEventLevelChanged message)
	    {
	        CheckLobbyEvents();
	    }

	    public void Handle(ZProfileEventDefenceUnsealingCompleted message)
	    {
	        CheckLobbyEvents();
	    }

	    public void Handle(ZProfileEventLeagueRewardsConsumed message)
	    {
	        // The bus calls the league manager, which stores the event, after this handler; the
	        // events job reaches its league step frames later.
	        CheckLobbyEvents();
	    }

        //
        // Public
        //

        public TWidget GetWidget<TWidget>()
			where TWidget : ZUiInteractableWidget
		{
			// Returns the first updatable widget of that type; First throws
			// InvalidOperationException when none matches.
			return (TWidget)_updatableWidgets.First(x => x is TWidget);
		}

		public IEnumerable<ZUiInteractableWidget> GetWidgets()
		{
			// Skips widgets that are not interactable instead of failing on them.
			return _updatableWidgets.Where(x => x is ZUiInteractableWidget).Cast<ZUiInteractableWidget>();
		}

		public void OnPlayButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowScreen("pve_screen");
		}

		public void OnRitualButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowScreen("ritual_screen");

		    if (eventRitualClicked != null)
		    {
		        eventRitualClicked();
		    }
		}

		public void OnUpgradeRoomObjectsButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowScreen("defence_screen");
		}

		public void OnUpgradeHeroButtonClicked()
		{
			// A set throneClickHandler replaces the default upgrade screen, and
			// eventUpgradeHeroClicked fires in both cases.
			if (throneClickHandler == null)
            {
                ZNewGlob<ZUiManager>.instance.ShowScreen("upgrade_dungeon_screen", true);
            }
			else
            {
                throneClickHandler();
            }

            if (eventUpgradeHeroClicked != null)
            {
                eventUpgradeHeroClicked();
            }
		}

		public void OnLeagueButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowScreen("league_screen");

		    if (eventLeagueButtonClicked != null)
		    {
		        eventLeagueButtonClicked();
		    }
		}

		public void OnDefenceButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowPopup("defence_results_popup");

		    if (eventDefenceResultsClicked != null)
		    {
		        eventDefenceResultsClicked();
		    }
		}

		public void OnLeagueKingsButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowPopup("league_kings_popup");
		}

		public void OnLeaderboardButtonClicked()
		{
			ZJobLeaderboardShow jobLeaderboard = new ZJobLeaderboardShow();
			// The leaderboard is opened through a scheduled job rather than a direct screen
			// switch.
			jobLeaderboard.Schedule(null);
		}

		public void OnHelpButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.ShowPopup("settings_popup");
		}

		//
		// Coroutine
		//

		public IEnumerator AppearHero()
		{
			// Each public coroutine here starts its private counterpart on this behaviour and
			// waits for it to finish.
			yield return StartCoroutine(CoAppearHero());
		}

		public IEnumerator TakeThrone()
		{
			yield return StartCoroutine(CoTakeThrone());
		}

		public IEnumerator FadeUp()
		{
			yield return StartCoroutine(CoFadeUp());
		}

		public IEnumerator FadeDown()
		{
			yield return StartCoroutine(CoFadeDown());
		}

		public IEnumerator AppearOpponent()
		{
			yield return StartCoroutine(CoAppearOpponent());
		}

		public IEnumerator StealOrb()
		{
			yield return StartCoroutine(CoStealOrb());
		}

		public IEnumerator StealOrbFail()
		{
			yield return StartCoroutine(CoStealOrbFail());
		}

		public IEnumerator Reveal()
		{
			// Runs the animation nested rather than through StartCoroutine. The revealed flag and
			// the event follow only after the animation ends, and after the screen's did-show.
			yield return CoReveal();
			yield return new WaitUntil(() => _isShown);

            _lobbyRevealed = true;

            this.SendEvent("lobby_screen_opened",
                    "previous_screen", ZNewGlob<ZUiManager>.instance.previousScreenName);
        }

		public void AddDialog(string dialogId)
		{
			_dialogs.Add(dialogId);
		}

		public bool HasDialog(string dialogId)
		{
			return _dialogs.Contains(dialogId);
		}

		public IEnumerable<string> GetDialogs()
		{
			// Returns a copy, so callers may add or remove dialogs while iterating it.
			return _dialogs.ToList();
		}

		public void RemoveDialog(string dialogId)
		{
			_dialogs.RemoveAll(x => x == dialogId);
		}

		public void ClearDialogs()
		{
			_dialogs.Clear();
		}

		//
		// Private
		//

		private void CheckLobbyEvents()
		{
			// Only one events job is outstanding at a time. While the last one is unfetched,
			// further checks do nothing, and a null job from the resolver is not scheduled.
			if (_jobShowEvents == null || _jobShowEvents.isFetched)
			{
				_jobShowEvents = ZNewGlob<ZJobStrategyResolver>.instance.GetJob();
				if (_jobShowEvents != null)
				{
					_jobShowEvents.Schedule(null);
				}
			}
		}

		private IEnumerator CoUpdateWidgets()
		{
			while (true)
			{
				UpdateWidgets();
				// Waits _widgetsUpdateRate seconds between refreshes; the loop ends only when the
				// coroutine is stopped.
				yield return new WaitForSeconds(_widgetsUpdateRate);
			}
		}

		private void UpdateWidgets()
		{
			// Reads the cached field directly, so it must not run before updatableObjects has been
			// read once, as DoWillShow does first.
			for (int i = 0; i < _updatableObjects.Length; i++)
			{
				_updatableObjects[i].UpdateState();
			}
		}

		private IEnumerator CoAppearHero()
		{
			// Each Co method plays its configured action through the aspect action and yields
			// until that action completes.
			ZAction action = _aspectAction.PlayAction(_appearHeroAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoTakeThrone()
		{
			ZAction action = _aspectAction.PlayAction(_takeThroneAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoFadeUp()
		{
			ZAction action = _aspectAction.PlayAction(_fadeUpAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoFadeDown()
		{
			ZAction action = _aspectAction.PlayAction(_fadeDownAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoReveal()
		{
			ZAction action = _aspectAction.PlayAction(_revealAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoAppearOpponent()
		{
			ZAction action = _aspectAction.PlayAction(_appearOpponentAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoStealOrb()
		{
			ZAction action = _aspectAction.PlayAction(_stealOrbAction);
			yield return this.WaitAction(action);
		}

		private IEnumerator CoStealOrbFail()
		{
			ZAction action = _aspectAction.PlayAction(_stealOrbFailAction);
			yield return this.WaitAction(action);
		}
	}
}
