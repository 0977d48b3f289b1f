/*
 * Job that asks the profile to devastate the orbs generator and reports the resulting success or
 * failure event. The coroutine registers handlers for both outcomes, publishes
 * ZProfileCmdDevastateOrbsGenerator on the "appLogic" command bus and waits until either handler
 * stores the event in _message. On success it plays a sound, waits half a second and shows
 * "ritual_screen". It then unregisters both handlers and fetches the event together with any error
 * text.
 */
using System.Collections;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Managers;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;

namespace FenriNo.AppLogic.Dungeon.Client
{
    public class ZJobDevastateOrbsGenerator : ZJob<ZAnsProfileEvent>,
        ZIEventHandler<ZProfileEventOrbsGeneratorDevasted>,
        ZIEventHandler<ZProfileEventOrbsGeneratorDevastateFailed>
    {
        #region Implement ZJob<ZAnsProfileEvent>

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        #endregion

        #region Implement ZIMessageHandlers

        public void Handle(ZProfileEventOrbsGeneratorDevasted message)
        {
            _message = message;
        }

        public void Handle(ZProfileEventOrbsGeneratorDevastateFailed message)
        {
            _message = message;
            // Only the failure event sets _error, and it is this field that decides whether the
            // success steps run below.
            _error = message.reason;
        }

        #endregion

        private ZProfileEvent _message;
        private string _error;

        private IEnumerator CoExecute()
        {
            // _message is cleared before the handlers are registered, so the wait below ends only
            // on an event from this run.
            _message = null;

            ZEventBus.GetBus("appLogic").
                RegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
            ZEventBus.GetBus("appLogic")
                .RegisterHandler<ZProfileEventOrbsGeneratorDevastateFailed>(this);

            ZProfileCmdDevastateOrbsGenerator cmdDevastateOrbsGenerator = new ZProfileCmdDevastateOrbsGenerator();
            ZCommandBus.GetBus("appLogic").Publish(cmdDevastateOrbsGenerator);

            // Either event ends the wait, since both handlers assign _message.
            yield return new UnityEngine.WaitWhile(() => _message == null);
            
            if (string.IsNullOrEmpty(_error))
            {
                ZSfxManager.instance.Play("stone_generator_door_closed");
            
                // The screen appears 0.5 seconds after the sound starts.
                yield return new UnityEngine.WaitForSeconds(0.5f);
            
                ZUiManager.instance.ShowScreen("ritual_screen", null);    
            }

            // The handlers stay registered through the sound and screen steps and are removed just
            // before the answer is fetched.
            ZEventBus.GetBus("appLogic").
                UnRegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
            ZEventBus.GetBus("appLogic")
                .UnRegisterHandler<ZProfileEventOrbsGeneratorDevastateFailed>(this);

            Fetch(new ZAnsProfileEvent(_message, _error));
        }
    }
}
