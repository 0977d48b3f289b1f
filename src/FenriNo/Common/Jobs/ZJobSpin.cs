/*
 * Runs one spin as a job on the gameplay bus. DoExecute registers for the spin-done event and
 * starts a coroutine that publishes a spin command, then waits frame by frame until Handle has
 * stored the reply. Handle and the coroutine are linked only through _isSpinMade and
 * _resultMessage. Once the reply is in, the coroutine sends a spinner_result analytics event and
 * fetches an Ans carrying the result value and the win flag, and DoFetch removes the handler.
 */
using System.Collections;
using System.Collections.Generic;
using FenriNo.Common.Commands;
using FenriNo.Common.Events;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Gameplay.Common.Commands;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Controller;
using FenriNo.Jobs;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Common.Jobs
{
    public class ZJobSpin : JalriNor.ZJob<ZJobSpin.Ans>,
        ZIEventHandler<ZGpEventSpinDone>
    {
        /// <summary>
        /// Sent as the command's probability and reported to analytics as spinner_chance.
        /// </summary>
        private float _probability;
        /// <summary>
        /// Used only when no rewards list is given, where it becomes the value of a single orb
        /// reward.
        /// </summary>
        private int _orbValue;
        /// <summary>
        /// Set by Handle and polled by the coroutine; it is never reset, so one instance waits for
        /// only one reply.
        /// </summary>
        private bool _isSpinMade;
        private ZGpEventSpinDone _resultMessage;
        private bool? _expeсtedResult;
        private ZGameplayModeType _gameplayModeType;
        /// <summary>
        /// Stays null with the first constructor, which makes CoExecute build the one-orb list.
        /// </summary>
        private List<ZRewardBaseSettings> _rewards;
        private int _index;
      
        public ZJobSpin(ZGameplayModeType gameplayModeType, float probability, int orbValue, bool? expeсtedResult = null)
        {
            _gameplayModeType = gameplayModeType;
            _probability = probability;
            _orbValue = orbValue;
            _expeсtedResult = expeсtedResult;
        }

        /// <summary>
        /// The result screen's spin: the game's rewards go with the spin, and index is the spin's
        /// number, which raises its chance; an expected result fixes whether it is won.
        /// </summary>
        public ZJobSpin(ZGameplayModeType gameplayModeType, float probability, List<ZRewardBaseSettings> rewards, int index, bool? expeсtedResult = null)
            : this(gameplayModeType, probability, 0, expeсtedResult)
        {
            _rewards = rewards;
            _index = index;
        }

        //  Base
        protected override void DoExecute()
        {
            // Registered before the command is published, so a reply delivered while Publish runs
            // still reaches Handle.
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventSpinDone>(this);
            StartCoroutine(CoExecute());
        }

        protected override void DoFetch(Ans ans)
        {
            FenriNo.Common.Messaging.ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventSpinDone>(this);
        }

        //  ZIEventHandler
        public void Handle(ZGpEventSpinDone message)
        {
            // Any spin-done event on the gameplay bus counts as this spin's reply, and a later one
            // replaces the stored message.
            _isSpinMade = true;
            _resultMessage = message;
        }

        private IEnumerator CoExecute()
        {
            // With no rewards list, an orb value of 5 becomes a list holding one orb reward of
            // value 5; the second constructor passes 0, so a null list there gives one orb of
            // value 0.
            var cmdSpin = new ZGpCmdSpin
            {
                gameplayModeType = _gameplayModeType,
                rewards = _rewards ?? new List<ZRewardBaseSettings> { new ZRewardOrbSettings { value = _orbValue } },
                probability = _probability,
                expectedResult = _expeсtedResult,
                index = _index
            };
            FenriNo.Common.Messaging.ZCommandBus.GetBus("gameplay").Publish(cmdSpin);
            // There is no timeout, so the job waits a frame at a time until a reply arrives.
            while (!_isSpinMade)
            {
                yield return null;
            }
            // A winning spin's orb is among the spin's rewards, which the profile enrolls.
            var analyticsParams = new Dictionary<string, object>()
            { 
                    { "spinner_chance", _probability }, 
                    { "spinner_result", _resultMessage.isSuccessful} 
            };
            ZObjectExtEvent.SendEvent(this, "spinner_result", analyticsParams);
            // The first argument marks the job itself as successful, while the third says whether
            // the spin was won.
            Fetch(new Ans(true, _resultMessage.result, _resultMessage.isSuccessful));
        }

        public class Ans : ZAns
        {
            private bool _isSuccessful;

            public Ans(bool isSuccessful, float result, bool isWon) {
                this.result = result;
                this.isWon = isWon;
                _isSuccessful = isSuccessful;
            }

            public override bool isSuccessful { get { return _isSuccessful; } }

            public float result { get; set; }
            public bool isWon { get; set; }
        }
    }
}
