/*
 * Runs one numbered tutorial step as a job. DoExecute starts CoWait, which registers a show-events
 * strategy, runs a step-start job, runs the subclass's CoExecute, runs a step-complete job,
 * removes the strategy and fetches a successful answer. A logout event or an outside force fetch
 * cancels whatever child job is pending in _executingJobs and stops the coroutines. It also
 * removes the strategy and hides the tutorial arrow, the tooltip popup and the swipe tooltip. The
 * cached controller lookups and WaitEvent are helpers for a subclass's CoExecute.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Tutorial.Jobs;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Strategy;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client
{
    public abstract class ZJobBaseTutorialStep : ZJobSimple<ZAnsSimple>
    {
        /// <summary>
        /// The step index from the class attribute; it stays 0 when the concrete class has no
        /// ZAttTutorialStep.
        /// </summary>
        private int _index;
        
        public int index => _index;
        
        /// <summary>
        /// Child jobs CoWait is yielding on right now. Each is added before its wait and removed
        /// after it, so DoForceFetch reaches only the pending one.
        /// </summary>
        protected List<ZIJobSimple> _executingJobs = new List<ZIJobSimple>();

        private ZJobStrategy _strategy;
        
        protected ZJobBaseTutorialStep()
        {
            // GetType() gives the concrete subclass and inherit is false, so only an attribute
            // placed directly on that class counts.
            var attributes = GetType().GetCustomAttributes(typeof (ZAttTutorialStep), false).Cast<ZAttTutorialStep>().ToArray();
            if (attributes.Length != 0)
            {
                _index = attributes[0].index;
            }
        }

        protected override void DoExecute()
        {
            // Subscribed before the coroutine starts, so a logout at any point of the step cancels
            // it; DoFetch and DoForceFetch both unsubscribe it.
            ZObjectExtEvent.SubscribeEvent(this, "logout", OnLogout);
            StartCoroutine(CoWait());
        }

        protected override ZAnsSimple CreateForceFetchAns(bool ansCode)
        {
            return new ZAnsSimple(ansCode);
        }

        protected override void DoForceFetch(ZAnsSimple ans, ref ZIJob restoringJob)
        {
            // Only children still executing are force-fetched, with false; null or finished
            // entries are skipped.
            foreach (var job in _executingJobs)
            {
                if (job != null && job.isExecuting)
                {
                    job.ForceFetch(false);
                }
            }
            _executingJobs.Clear();
            
            // Ends CoWait, so the step-complete job, its analytics event and the final Fetch never
            // run after a force fetch.
            StopAllCoroutines();
            ZNewGlob<ZJobStrategyResolver>.instance.Remove(_strategy);

            if (ZNewGlob<ZUiTutorialArrow>.instance.IsShown())
            {
                ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
            }

            ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.tutorialTooltipPopup);
            ZUiSwipeTooltip.instance.Hide();
            ZObjectExtEvent.TryUnsubscribeEvent(this, "logout", OnLogout);
        }

        protected override void DoFetch(ZAnsSimple ans)
        {
            ZObjectExtEvent.TryUnsubscribeEvent(this, "logout", OnLogout);
        }

        /// <summary>
        /// Hook for the step's own work, run between the start and complete jobs; the base version
        /// only waits one frame.
        /// </summary>
        protected virtual IEnumerator CoExecute()
        {
            yield return null;
        }

        /// <summary>
        /// Static caches shared by every step instance and keyed by UI name. A lookup is stored
        /// only when the component was found, so a miss is retried on the next call.
        /// </summary>
        private static Dictionary<string, ZUiBaseWidget> _screenControllers = new Dictionary<string, ZUiBaseWidget>();
        private static Dictionary<string, ZUiBaseWidget> _frameControllers = new Dictionary<string, ZUiBaseWidget>();
        private static Dictionary<string, ZUiBaseWidget> _popupControllers = new Dictionary<string, ZUiBaseWidget>();
        protected TScreenController GetScreenController<TScreenController>(string screenKey) where TScreenController : ZUiBaseWidget
        {
            TScreenController result = null;
            if (_screenControllers.ContainsKey(screenKey))
            {
                result = _screenControllers[screenKey] as TScreenController;
            }
            else
            {
                result = ZNewGlob<ZUiManager>.instance.GetScreen(screenKey).GetComponent<TScreenController>();
                if (result != null)
                {
                    _screenControllers[screenKey] = result;
                }
            }
            return result;
        }

        protected TFrameController GetFrameController<TFrameController>(string frameKey) where TFrameController : ZUiBaseWidget
        {
            TFrameController result = null;
            if (_frameControllers.ContainsKey(frameKey))
            {
                result = _frameControllers[frameKey] as TFrameController;
            }
            else
            {
                result = ZNewGlob<ZUiManager>.instance.GetFrame(frameKey).GetComponent<TFrameController>();
                if (result != null)
                {
                    _frameControllers[frameKey] = result;
                }
            }
            return result;
        }

        protected TPopupController GetPopupController<TPopupController>(string popupKey) where TPopupController : ZUiBaseWidget
        {
            TPopupController result = null;
            if (_popupControllers.ContainsKey(popupKey))
            {
                result = _popupControllers[popupKey] as TPopupController;
            }
            else
            {
                // First throws InvalidOperationException when no popup in allPopups has that
                // uiName.
                result = ZNewGlob<ZUiManager>.instance.allPopups.First(x => x.uiName == popupKey).GetComponent<TPopupController>();
                if (result != null)
                {
                    _popupControllers[popupKey] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Suspends the caller until eventName is sent to this object. WaitWhile polls the flag
        /// each frame, and the handler is unsubscribed once the flag is set.
        /// </summary>
        protected IEnumerator WaitEvent(string eventName)
        {
            bool eventFired = false;
            ZEventEntry.EventDelegate eventHandler = (a) =>
                                                     {
                                                         eventFired = true;
                                                     };
            ZObjectExtEvent.SubscribeEvent(this, eventName, eventHandler);
            yield return new WaitWhile(() => !eventFired);
            ZObjectExtEvent.UnsubscribeEvent(this, eventName, eventHandler);
        }
        
        private IEnumerator CoWait()
        {
            // The strategy stays registered only for the step's lifetime. It is removed after the
            // step-complete job, or by a force fetch.
            _strategy = new ZJobStrategy(new ZTutorialCondition(), () => new ZJobTutorialShowEvents());
            ZNewGlob<ZJobStrategyResolver>.instance.Add(_strategy, ZStrategyPriority.tutorialLobbyVisit);
            
            var jobTutorialStepStart = new ZJobTutorialStepStart(_index);
            _executingJobs.Add(jobTutorialStepStart);
            yield return ScheduleAndWaitJob(jobTutorialStepStart);
            _executingJobs.Remove(jobTutorialStepStart);
            
            // Sent with the step index after the start job and before the subclass's work; the
            // matching completed event follows the step-complete job.
            ZObjectExtEvent.SendEvent(this, "tutorial_sequence_started", "turorial_sequence_name", _index);
            yield return CoExecute();

            var jobTutorialStepComplete = new ZJobTutorialStepComplete(_index);
            _executingJobs.Add(jobTutorialStepComplete);
            yield return ScheduleAndWaitJob(jobTutorialStepComplete);
            _executingJobs.Remove(jobTutorialStepComplete);
            ZObjectExtEvent.SendEvent(this, "tutorial_sequence_completed", "turorial_sequence_name", _index);
            
            ZNewGlob<ZJobStrategyResolver>.instance.Remove(_strategy);
            
            Fetch(new ZAnsSimple(true));
        }

        private void OnLogout(ZEventContext eventContext)
        {
            // The guard stops a logout that arrives after the step has finished or been cancelled
            // from force-fetching again.
            if (isExecuting)
            {
                ForceFetch(false);
            }
        }
    }
}
