/*
 * Asks the profile layer to spend a count of one power-up type by publishing a spend command on
 * the appLogic command bus, then waits for the matching result event on the appLogic event bus.
 * The job registers itself for the power-up changed and change-failed events and publishes the
 * command. It then polls each frame until a handler stores a message, unregisters both handlers,
 * and answers with that message and any error text. A spend that leaves none of the power-up also
 * raises an out-of-power-up event.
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
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Consumables.Client
{
    public class ZJobTrySpentPowerUp : ZJob<ZAnsProfileEvent>,
        ZIEventHandler<ZProfileEventPowerUpChanged>,
        ZIEventHandler<ZProfileEventPowerUpChangeFailed>
    {
        private int _count;
        private ZGpPowerUpType _powerUpType;
        
        private readonly string _destination;
        private readonly Dictionary<string, string> _context;
        
        /// <summary>
        /// Null until a reply arrives; the WaitWhile below polls it each frame.
        /// </summary>
        private ZProfileEvent _message;
        private string _error;
        
        public ZJobTrySpentPowerUp(ZGpPowerUpType powerUpType,int count, string destination, Dictionary<string, string> context = null)
        {
            _destination = destination;
            _context = context;
            _powerUpType = powerUpType;
            _count = count;
        }

        protected override void DoExecute()
        {
            StartCoroutine(CoExecute());
        }
        
        public void Handle(ZProfileEventPowerUpChanged message)
        {
            _message = message;

            // A spend that leaves zero of this power-up raises out_of_powerup, and this happens
            // before the job answers.
            if (message.newValue == 0)
            {
                ZObjectExtEvent.SendEvent(this, "out_of_powerup");
            }
        }

        public void Handle(ZProfileEventPowerUpChangeFailed message)
        {
            _message = message;
            _error = message.error;
        }

        private IEnumerator CoExecute()
        {
            // Handlers are registered before the command is published, so a reply raised during
            // Publish still reaches this job.
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventPowerUpChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventPowerUpChangeFailed>(this);

            _message = null;
            // Reset so that a success leaves the error empty.
            _error = string.Empty;
            var cmd = new ZProfileCmdTrySpendPowerUp
            {
                powerUpType = _powerUpType,
                count = _count,
                destination = _destination,
                context = _context
            };

            ZCommandBus.GetBus("appLogic").Publish(cmd);

            yield return new WaitWhile(() => { return _message == null; });
            
            // Both handlers are removed before answering, so later power-up events no longer reach
            // this job.
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventPowerUpChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventPowerUpChangeFailed>(this);

            Fetch(new ZAnsProfileEvent(_message, _error));
        }
    }
}
