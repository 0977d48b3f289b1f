/*
 * Asks the profile layer to spend gold by publishing a spend command on the appLogic command bus,
 * then waits for the matching result event on the appLogic event bus. The job registers itself as
 * handler for the gold-changed and gold-change-failed events and publishes the command. It then
 * polls each frame until either handler has stored a message, unregisters both handlers, and
 * answers with that message and any error text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.Profile.Client;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobTrySpentGold : ZJob<ZAnsProfileEvent>, 
        ZIEventHandler<ZProfileEventGoldChanged>,
        ZIEventHandler<ZProfileEventGoldChangeFailed>
    {
        private readonly int _value;
        private readonly string _destination;

        private readonly Dictionary<string, string> _context;
        
        /// <summary>
        /// Set by either Handle method; null means no reply yet, which keeps the coroutine waiting.
        /// </summary>
        private ZProfileEvent _message;
        private string _error;
        
        public ZJobTrySpentGold(int value, string destination, Dictionary<string, string> context = null)
        {
            _value = value;
            _destination = destination;
            _context = context;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }

        public void Handle(ZProfileEventGoldChanged message)
        {
            _message = message;
        }

        public void Handle(ZProfileEventGoldChangeFailed message)
        {
            _message = message;
            _error = message.error;
        }

        private IEnumerator CoExecute()
        {
            // Handlers are registered before the command is published, so a reply raised during
            // Publish still reaches this job.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGoldChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGoldChangeFailed>(this);

            _message = null;
            // Reset so that a success leaves the error empty.
            _error = string.Empty;
            var cmd = new ZProfileCmdTrySpendGold
            {
                value = _value,
                destination = _destination,
                context = _context
            };

            ZCommandBus.GetBus("appLogic").Publish(cmd);

            yield return new WaitWhile(() => { return _message == null; });
            
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGoldChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGoldChangeFailed>(this);

            Fetch(new ZAnsProfileEvent(_message, _error));
        }
    }
}
