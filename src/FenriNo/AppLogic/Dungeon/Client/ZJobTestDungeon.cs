/*
 * Job that requests a test dungeon and answers with its gameplay mode settings. The coroutine
 * registers for ZProfileEventDungeonConstructed, publishes ZProfileCmdTestDungeon on the
 * "appLogic" command bus and waits for the event. Handle builds a ZGameplayModeAns from the
 * event's settings, and the coroutine unregisters the handler and fetches that answer.
 */
using System.Collections;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using Object = UnityEngine.Object;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.Gameplay.Job;

namespace FenriNo.AppLogic.Dungeon.Client
{
    public class ZJobTestDungeon : ZJob<ZGameplayModeAns>,
        ZIEventHandler<ZProfileEventDungeonConstructed>
    {
        #region Implement ZJob<ZGameplayModeAns>

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        #endregion

        #region Implement ZIMessageHandler

        public void Handle(ZProfileEventDungeonConstructed message)
        {
            _hasAnswer = true;
            // The answer is built when the event arrives, so Fetch passes on the settings of the
            // constructed dungeon.
            _ans = new ZGameplayModeAns(message.gameplayModeSettings);
        }

        #endregion

        private bool _hasAnswer;
        private ZGameplayModeAns _ans;

        private IEnumerator CoExecute()
        {
            ZEventBus.GetBus("appLogic").
                RegisterHandler<ZProfileEventDungeonConstructed>(this);

            _hasAnswer = false;

            ZProfileCmdTestDungeon cmdGoDungeon = new ZProfileCmdTestDungeon();
            ZCommandBus.GetBus("appLogic").Publish(cmdGoDungeon);

            // Waits frame by frame; without a constructed event the job never completes and the
            // handler stays registered.
            yield return new UnityEngine.WaitWhile(() => _hasAnswer == false);

            ZEventBus.GetBus("appLogic").
                UnRegisterHandler<ZProfileEventDungeonConstructed>(this);
            
            Fetch(_ans);
        }
    }
}
