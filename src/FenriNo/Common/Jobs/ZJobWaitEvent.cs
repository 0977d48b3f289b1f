/*
 * Job that finishes when the first TEvent arrives on the given dispatcher and returns that event
 * in its answer. The coroutine registers the job as a handler, polls a flag each frame,
 * unregisters, and fetches. With a null dispatcher it fetches at once with a failed answer and a
 * null message. A forced fetch stops the coroutine, unregisters the job, and answers with a null
 * message.
 */
using System.Collections;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.Common.Jobs
{
    public class ZJobWaitEvent<TEvent> : ZJobSimple<ZJobWaitEvent<TEvent>.Ans>, ZIEventHandler<TEvent> 
        where TEvent : class, ZIEvent
    {
        private TEvent _message;
        private bool _hasAnswer;
        private ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;

        public ZJobWaitEvent(ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher)
        {
            _eventDispatcher = eventDispatcher;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        protected override Ans CreateForceFetchAns(bool ansCode)
        {
            // Builds the answer for a forced fetch, carrying the given code and no event.
            return new Ans(ansCode, null);
        }

        protected override void DoForceFetch(Ans ans, ref ZIJob restoringJob)
        {
            // Stopping the coroutine first keeps it from fetching a second time after the forced
            // answer.
            StopAllCoroutines();
            if(_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<TEvent>(this);
            }
        }

        public void Handle(TEvent message)
        {
            // Called by the dispatcher. If several events come before the next poll, only the last
            // one is kept.
            _hasAnswer = true;
            _message = message;
        }

        private IEnumerator CoExecute()
        {
            bool answer = false;

            // Cleared first so that a failed answer never carries an event from an earlier run.
            _message = null;

            if(_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<TEvent>(this);

                // Reset after registering but before the wait starts.
                _hasAnswer = false;

                yield return new UnityEngine.WaitWhile(() => { return _hasAnswer == false; });

                _eventDispatcher.UnRegisterHandler<TEvent>(this);

                answer = true;
            }

            Fetch(new Ans(answer, _message));
        }

        public class Ans : ZAnsSimple
        {
            /// <summary>
            /// Keeps its own copy of the success flag, which the isSuccessful override returns.
            /// </summary>
            private bool _isSuccessful;

            public TEvent message { get; private set; }

            public override bool isSuccessful
            {
                get { return _isSuccessful; }
            }

            public Ans(bool isSuccessful, TEvent message)
                : base(isSuccessful)
            {
                _isSuccessful = isSuccessful;
                this.message = message;
            }
        }
    }
}
