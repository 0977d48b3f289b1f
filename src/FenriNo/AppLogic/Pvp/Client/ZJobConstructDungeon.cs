/*
 * Asks for gameplay mode settings built from a list of room pairs and waits for the reply. On
 * execute, a coroutine registers this job for dungeon-found events on the "appLogic" event bus and
 * publishes a construct-dungeon command on the "appLogic" command bus. It then polls until Handle
 * has stored an answer, unregisters, and completes the job with that answer. The _hasAnswer flag
 * is the only link between Handle and the coroutine. A force fetch stops the coroutine and
 * unregisters, so no later answer can complete the job.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.Commands;
using FenriNo.Common.Commands;
using FenriNo.Common.Messaging;
using FenriNo.Events;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Job;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using UnityEngine;

namespace FenriNo.AppLogic.Pvp.Client
{
    public class ZJobConstructDungeon : ZJobSimple<ZGameplayModeAns>, ZIEventHandler<ZEventDungeonFound>
    {
        public ZJobConstructDungeon(ZGameplayModeType gameplayMode, params KeyValuePair<int, int>[] rooms)
        {
            _gameplayMode = gameplayMode;
            _rooms = rooms;
        }

        protected override void DoExecute()
        {
            // The job completes asynchronously; the result comes through Fetch at the end of the
            // coroutine, not from this call.
            StartCoroutine(CoExecute());
        }

        protected override ZGameplayModeAns CreateForceFetchAns(bool ansCode)
        {
            // ansCode is ignored, and the forced answer carries null settings, so consumers of a
            // force-fetched answer must accept null settings.
            return new ZGameplayModeAns(null);
        }

        protected override void DoForceFetch(ZGameplayModeAns ans, ref ZIJob restoringJob)
        {
            // Stopping the coroutine first keeps it from calling Fetch if an answer arrives after
            // the forced result.
            StopAllCoroutines();
            
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZEventDungeonFound>(this);
        }

        public void Handle(ZEventDungeonFound message)
        {
            // Handle accepts any dungeon-found event seen while registered, and nothing matches it
            // to this job's own command.
            _hasAnswer = true;
            _ans = new ZGameplayModeAns(message.gameplayModeSettings);
        }

        private IEnumerator CoExecute()
        {
            // Registration comes before the publish so that an answer delivered while Publish runs
            // is still caught.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZEventDungeonFound>(this);
            
            // The flag is cleared before publishing so a stale answer from an earlier run cannot
            // end the wait at once.
            _hasAnswer = false;
            var constructDungeonCommand = new ZCmdConstructDungeon();
            constructDungeonCommand.rooms.AddRange(_rooms);
            constructDungeonCommand.gameplayType = _gameplayMode;
            ZCommandBus.GetBus("appLogic").Publish(constructDungeonCommand);

            // This is checked every frame with no timeout, so without a reply the job waits until
            // it is force fetched.
            yield return new WaitWhile(() => !_hasAnswer);
            
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZEventDungeonFound>(this);
            
            Fetch(_ans);
        }

        private bool _hasAnswer;
        private ZGameplayModeAns _ans;
        private KeyValuePair<int, int>[] _rooms;
        private ZGameplayModeType _gameplayMode;
    }
}
