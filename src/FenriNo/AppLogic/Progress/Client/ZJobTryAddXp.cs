/*
 * Runs an XP grant as an asynchronous job. It publishes a ZProfileCmdXpAdd command on the
 * "appLogic" command bus and waits in a coroutine until a ZProfileEventXpChanged arrives on the
 * "appLogic" event bus. It then completes with a successful ZAnsSimple. The event is only used as
 * a signal that an answer came back; its contents are never read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Commands;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;

namespace FenriNo.AppLogic.Progress.Client
{
    public class ZJobTryAddXp : ZJob<ZAnsSimple>,
        ZIEventHandler<ZProfileEventXpChanged>, ZIMessageHandler<ZProfileEventXpChanged>
    {
        private readonly int _value;
        private readonly string _source;
        private readonly Dictionary<string, string> _context;

        private ZProfileEventXpChanged _message;

        public ZJobTryAddXp(int value, string source, Dictionary<string, string> context = null)
        {
            _value = value;
            _source = source;
            _context = context;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventXpChanged message)
        {
            _message = message;
        }

        private IEnumerator CoExecute()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventXpChanged>(this);
            // The handler is registered before this reset and the publish comes after it. That
            // way, only an event raised from this point on, including one raised synchronously
            // inside Publish, ends the wait.
            _message = null;
            var cmd = new ZProfileCmdXpAdd()
            {
                value = _value,
                source = _source,
                context = _context
            };
            ZCommandBus.GetBus("appLogic").Publish(cmd);
            yield return new WaitWhile(() => _message == null);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventXpChanged>(this);
            Fetch(new ZAnsSimple(true));
        }
    }
}
