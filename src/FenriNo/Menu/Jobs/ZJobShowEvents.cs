/*
 * Plays the profile events queued for the lobby as popups and sub-jobs, one after another, and
 * finishes when every step is done or the lobby screen is left. The base job holds an ordered list
 * of coroutine steps, and its two subclasses replace that list with their own order. Most steps
 * read a manager's event holder, show a popup or schedule a sub-job, wait until it is gone, and
 * then remove or clear the handled events. Sub-jobs being awaited are kept in _executingJobs so
 * that a forced fetch, which a logout also triggers, can end them before this job's coroutines
 * stop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using FenriNo.AppLogic.League.Client;
using FenriNo.AppLogic.League.Client.Ui;
using FenriNo.AppLogic.League.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Pve.Client;
using FenriNo.AppLogic.Progress.Client;
using FenriNo.AppLogic.Upgrade.Client;
using FenriNo.AppLogic.Upgrade.Client.Ui;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Shop.Client;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.Common.Jobs.League;
using FenriNo.Common.Managers;
using FenriNo.Menu.Screens;
using FenriNo.Menu.Utils;
using FenriNo.Profile.Events;
using FenriNo.AppLogic.Rateus.Client;

using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Jobs
{
    public abstract class ZJobShowEvents : ZJobSimple<ZAnsSimple>
    {
        /// <summary>
        /// Run in list order by CoExecute; each entry produces a fresh coroutine when it is
        /// invoked.
        /// </summary>
        protected List<System.Func<IEnumerator>> _sequence;
        /// <summary>
        /// Sub-jobs currently being awaited, kept so that DoForceFetch can force-fetch them.
        /// </summary>
        protected List<ZIJob> _executingJobs = new List<ZIJob>();

        /// <summary>
        /// Default order; both subclass constructors run after this one and replace the list.
        /// </summary>
        public ZJobShowEvents()
        {
            _sequence = new List<System.Func<IEnumerator>>()
            {
                CoShowLevelEvents,
                CoShowUpgradesEvents,
                CoShowDefenceEvents,
                CoShowRitualEvents,
                CoShowPveEvents,
            };
        }

        /// <summary>
        /// Two coroutines run side by side: CoExecute fetches after the last step, and CoCheck
        /// fetches as soon as the lobby screen is no longer shown, so the lobby screen must already
        /// be shown when the job starts.
        /// </summary>
        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
            StartCoroutine(CoCheck());

            this.SubscribeEvent("logout", OnProfileLogout);
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            _sequence.Clear();

            // The logout handler is added in DoExecute and removed here and in DoForceFetch, so it
            // is dropped whichever way the job ends.
            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // Sub-jobs that are still executing are force-fetched with false before this job stops
            // its coroutines, so none keeps running after its waiter is gone.
            foreach (var job in _executingJobs)
            {
                if (job != null && job.isExecuting)
                {
                    job.ForceFetch(false);
                }
            }

            _executingJobs.Clear();
            StopAllCoroutines();
            _sequence.Clear();

            this.TryUnsubscribeEvent("logout", OnProfileLogout);
        }

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        /// <summary>
        /// Each step is yielded as a nested coroutine, so the next step starts only after the
        /// previous one has finished; after the last step the job answers true.
        /// </summary>
        protected virtual IEnumerator CoExecute()
        {
            foreach (var item in _sequence)
            {
                yield return item();
            }

            Fetch(new ZAnsSimple(true));
        }

        /// <summary>
        /// Offers the shop popup only when sale settings are present, and waits until it is closed.
        /// </summary>
        protected virtual IEnumerator CoTryShowShop()
        {            
            if (ZNewGlob<ZShopManager>.instance.currentSalesSettings != null)
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.shopPopup);
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.shopPopup));
            }
        }

        /// <summary>
        /// Shows one level-up popup for each queued level change, passing its new value, and
        /// removes each event once its popup closes. The final Clear takes no type, so it empties
        /// the whole progress holder and not only the level events.
        /// </summary>
        protected virtual IEnumerator CoShowLevelEvents()
        {
            var events = ZNewGlob<ZProgressManager>.instance.eventHolder.Get<ZProfileEventLevelChanged>();
            for (int eIt = 0; eIt < events.Count; eIt++)
            {
                ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.levelUpPopup, events[eIt].newValue);

                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.levelUpPopup));

                ZNewGlob<ZProgressManager>.instance.eventHolder.Remove(events[eIt]);
            }

            ZNewGlob<ZProgressManager>.instance.eventHolder.Clear();
        }

        protected virtual IEnumerator CoShowUpgradesEvents()
        {
            var events = ZNewGlob<ZUpgradesManager>.instance.eventHolder.Get<ZProfileEventUpgradeCompleted>();
            var popupIsShown = true;
            // The end of each upgrade popup is marked by the popup's hide event rather than by
            // IsPopupShown; the flag is set back to true before each subscription, and the same
            // handler instance is removed afterwards.
            var didHideHandler = new ZUiBaseWidget.widgetEventHandler((sender, o) => popupIsShown = false);

            for (var eIt = 0; eIt < events.Count; eIt++)
            {
                // Waits until any earlier upgrade popup is fully gone before opening the next one.
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.upgradePopup));

                var popup = ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.upgradePopup, events[eIt].upgradeId);
                var upgradePopupController = popup.GetComponent<ZUiUpgradePopupController>();
                popupIsShown = true;
                upgradePopupController.eventDidHide += didHideHandler;

                yield return new WaitWhile(() => popupIsShown);

                upgradePopupController.eventDidHide -= didHideHandler;
            }

            ZNewGlob<ZUpgradesManager>.instance.eventHolder.Clear();
        }

        /// <summary>
        /// Null entries are skipped, and ritual events are neither removed nor cleared in this
        /// step.
        /// </summary>
        protected virtual IEnumerator CoShowRitualEvents()
        {
            var events = ZNewGlob<ZRitualManager>.instance.eventHolder.Get<ZProfileEventRitualCompleted>();
            for (int eIt = 0; eIt < events.Count; eIt++)
            {
                if(events[eIt] != null)
                {
                    ZNewGlob<ZUiManager>.instance.ShowPopup("ritual_popup", events[eIt].orbValue);

                    yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("ritual_popup"));
                }
            }
        }

        /// <summary>
        /// Unlike the other steps, this one removes each event as soon as its popup opens, before
        /// waiting for the popup to close.
        /// </summary>
        protected virtual IEnumerator CoShowPveEvents()
        {
            var events = ZNewGlob<ZPveManager>.instance.eventHolder.Get<ZProfileEventPveLocationUnlocked>();
            for (int eIt = 0; eIt < events.Count; eIt++)
            {
                if(events[eIt] != null)
                {
                    ZNewGlob<ZUiManager>.instance.ShowPopup("location_unlocked_popup", events[eIt].newLocationId);
                    ZNewGlob<ZPveManager>.instance.eventHolder.Remove(events[eIt]);

                    yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("location_unlocked_popup"));
                }
            }
        }

        protected virtual IEnumerator CoShowLeagueEvents()
        {
            // A finished league: its notification, then its results (whose claim gives the league's
            // rewards to the HUD), promotion or dialog and chests; each removed once shown.
            var eventHolder = ZNewGlob<ZLeagueManager>.instance.eventHolder;
            foreach (var finished in eventHolder.Get<ZProfileEventLeagueRewardsConsumed>())
            {
                yield return ScheduleAndWaitJob(new ZJobLeagueShowNotification());
                var jobLeagueFinish = new ZJobLeagueFinish(finished.leagueType, finished.rewards, finished.rank, finished.orbNumber);
                // Tracked so a forced fetch ends it; the results not yet claimed stay for the next run.
                _executingJobs.Add(jobLeagueFinish);
                yield return ScheduleAndWaitJob(jobLeagueFinish);
                _executingJobs.Remove(jobLeagueFinish);
                eventHolder.Remove(finished);
            }

            // The position changes since the last lobby visit, shown once from the first to the last.
            var positionChanges = eventHolder.Get<ZProfileEventLeaguePositionChanged>();
            if (positionChanges.Count > 0)
            {
                // Every position change is removed before the rank job runs, and only the first
                // previous position and the last new position are passed: changes from 12 to 9 and
                // from 9 to 5 produce a single job from 12 to 5.
                positionChanges.ForEach(x => eventHolder.Remove(x));
                yield return ScheduleAndWaitJob(new ZJobLeagueShowNewRank(positionChanges[0].previousPosition, positionChanges[positionChanges.Count - 1].newPosition));
            }
        }

        /// <summary>
        /// Before asking for a rating, waits until no popup of any kind is shown.
        /// </summary>
        protected virtual IEnumerator CoShowRateUs()
        {
            if (ZNewGlob<ZRateUsTracker>.instance.isReadyToRate)
            {
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.isPopupShown);

                ZNewGlob<ZUiManager>.instance.ShowPopup("rate_us");
                yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("rate_us"));
            }
        }

        /// <summary>
        /// Plays a random voice phrase, then starts both lobby loops with that phrase's track
        /// duration passed where CoPlayLobbySfx passes 0, and finally waits until the lobby
        /// screen's Reveal coroutine finishes.
        /// </summary>
        protected virtual IEnumerator CoLobbyReveal()
        {
            var lobbyScreenController = ZNewGlob<ZUiManager>.instance.GetScreen("lobby_screen").GetComponent<ZUiLobbyScreenController>();

            var randomPhraseKey = GetRandomPhraseKey();

            ZNewGlob<ZSfxManager>.instance.Play(randomPhraseKey);
            var trackDuration = ZNewGlob<ZSfxManager>.instance.GetTrackDuration(randomPhraseKey);
            ZNewGlob<ZSfxManager>.instance.Play("lobby_background", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, trackDuration, 1.5f);
            ZNewGlob<ZSfxManager>.instance.Play("lobby_fireplace", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, trackDuration, 1.5f);

            yield return StartCoroutine(lobbyScreenController.Reveal());
        }

        /// <summary>
        /// Stops the gameplay music and starts both lobby loops. The single null yield lets this
        /// step fit the coroutine list.
        /// </summary>
        protected virtual IEnumerator CoPlayLobbySfx()
        {
            ZNewGlob<ZSfxManager>.instance.Stop("gameplay_background", 0);
            ZNewGlob<ZSfxManager>.instance.Play("lobby_background", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, 0, 1.5f);
            ZNewGlob<ZSfxManager>.instance.Play("lobby_fireplace", true, ZNewGlob<ZSfxManager>.instance.backgroundMusicScale, 0, 1.5f);

            yield return null;
        }

        /// <summary>
        /// All attack results are shown together in one popup as an array. When the popup's hide
        /// event passes a non-null context, the whole job is force-fetched with true; the attack
        /// events are removed after the popup closes in both cases.
        /// </summary>
        protected virtual IEnumerator CoShowDefenceEvents()
        {
            var popupIsShown = true;
            object hideContext = null;
            var didHideHandler = new ZUiBaseWidget.widgetEventHandler((sender, context) => { popupIsShown = false; hideContext = context; });

            var events = ZNewGlob<ZDefenceManager>.instance.eventHolder.Get<ZProfileEventDefenceDungeonWasAttacked>();
            if (events.Count > 0)
            {
                var popup = ZNewGlob<ZUiManager>.instance.ShowPopup("defence_result_simple_popup", events.Select(x => x.result).ToArray());
                popupIsShown = true;
                popup.eventDidHide += didHideHandler;

                yield return new WaitWhile(() => popupIsShown);

                popup.eventDidHide -= didHideHandler;

                if (hideContext != null)
                {
                    ForceFetch(true);
                }

                events.ForEach(x => { ZNewGlob<ZDefenceManager>.instance.eventHolder.Remove(x); });
            }

            // For each unsealing event, waits until the lobby screen is shown, opens its popup,
            // waits for it to close and pauses 0.1 s. These events are not removed here.
            var unsealingCompletedEvents = ZNewGlob<ZDefenceManager>.instance.eventHolder.Get<ZProfileEventDefenceUnsealingCompleted>();            
            if(unsealingCompletedEvents.Count > 0)
            {
                foreach(var unsealingCompletedEvent in unsealingCompletedEvents)
                {
                    yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));
                    ZNewGlob<ZUiManager>.instance.ShowPopup("unsealing_complete_popup", unsealingCompletedEvent.mapSealed);
                    yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsPopupShown("unsealing_complete_popup"));

                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        /// <summary>
        /// Each dialog listed by the lobby controller is shown after a 0.25 s pause through a
        /// ZJobShowDialog that is tracked for forced fetch, and it is removed from the controller
        /// once that job finishes.
        /// </summary>
        protected virtual IEnumerator CoShowDialogs()
        {            
            var lobbyScreenController = ZUiWidgetsUtility.GetScreenController<ZUiLobbyScreenController>("lobby_screen");

            foreach(var dialogId in lobbyScreenController.GetDialogs())
            {                
                yield return new WaitForSeconds(0.25f);

                var jobShowDialog = new ZJobShowDialog(dialogId);
                _executingJobs.Add(jobShowDialog);
                yield return ScheduleAndWaitJob(jobShowDialog);
                _executingJobs.Remove(jobShowDialog);

                lobbyScreenController.RemoveDialog(dialogId);
            }
        }

        private void OnProfileLogout(ZEventContext eventContext)
        {
            // A logout ends the job with a false answer.
            ForceFetch(false);
        }

        private IEnumerator CoCheck()
        {
            // Ends the job as soon as the lobby screen stops being shown, even in the middle of
            // the sequence.
            yield return new WaitWhile(() => ZNewGlob<ZUiManager>.instance.IsScreenShown("lobby_screen"));

            Fetch(new ZAnsSimple(true));
        }

        /// <summary>
        /// Picks one of the ten phrase keys with equal chance; the int overload of Random.Range
        /// excludes its upper bound, so the index lies between 0 and 9.
        /// </summary>
        private string GetRandomPhraseKey()
        {
            List<string> phraseKeys = new List<string>()
            {
                "voice_longbeard_happy",
                "voice_longbeard_dont",
                "voice_longbeard_hey",
                "voice_longbeard_knew",
                "voice_longbeard_look",
                "voice_longbeard_open",
                "voice_longbeard_ready",
                "voice_longbeard_welcome",
                "voice_longbeard_while",
                "voice_longbeard_you",
            };

            var index = UnityEngine.Random.Range(0, phraseKeys.Count);
            return phraseKeys[index];
        }
    }

    /// <summary>
    /// First visit: lobby sounds, then the reveal with a voice phrase, then dialogs and events,
    /// with the shop offer last.
    /// </summary>
    public class ZJobShowFirstLobbyEvents : ZJobShowEvents
    {
        public ZJobShowFirstLobbyEvents()
        {
            _sequence = new List<System.Func<IEnumerator>>()
            {               
                CoPlayLobbySfx,
                CoLobbyReveal,
                CoShowDialogs,
                CoShowLevelEvents,
                CoShowUpgradesEvents,
                CoShowDefenceEvents,
                CoShowRitualEvents,
                CoShowPveEvents,
                CoShowLeagueEvents,
                CoShowRateUs,
                CoTryShowShop,
            };
        }
    }

    /// <summary>
    /// Later visits keep the same order but leave out the reveal and the shop offer.
    /// </summary>
    public class ZJobShowLobbyEvents : ZJobShowEvents
    {
        public ZJobShowLobbyEvents()
        {
            _sequence = new List<System.Func<IEnumerator>>()
            {                
                CoPlayLobbySfx,
                CoShowDialogs,
                CoShowLevelEvents,
                CoShowUpgradesEvents,
                CoShowDefenceEvents,
                CoShowRitualEvents,
                CoShowPveEvents,
                CoShowLeagueEvents,
                CoShowRateUs,
            };
        }
    }
}
