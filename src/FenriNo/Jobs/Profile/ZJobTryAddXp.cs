/*
 * Adds XP to the profile. It registers for the XP-changed event on the global event bus and
 * publishes an add command with the value, the source and a string-valued copy of the context. It
 * waits for the first XP-changed event, unregisters and answers true. The constructor turns off
 * ZNetworkJob's popup and internet-check flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.Gameplay.Controller;
using FenriNo.Profile.Commands;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Skeleton;
using ZEventBus = FenriNo.Common.Messaging.ZEventBus;
using ZCommandBus = FenriNo.Common.Messaging.ZCommandBus;

namespace FenriNo.Jobs.Profile
{
    public class ZJobTryAddXp: ZNetworkJob<ZAnsSimple>, ZIEventHandler<ZProfileEventXpChanged>
    {
        private readonly int _value;
        private readonly string _source;
        private readonly Dictionary<string, object> _context;
        private ZProfileEventXpChanged _message;

        public ZJobTryAddXp(int value, string source, Dictionary<string, object> context = null)
        {
            _value = value;
            _source = source;
            _context = context;
            _needShowPopup = false;
            _needCheckInternet = false;
        }

        protected override IEnumerator CoExecute()
        {
            ZNewGlob<ZEventBus>.instance.RegisterHandler<ZProfileEventXpChanged>(this);
            
            // Cleared so the wait below needs an event received during this run.
            _message = null;
            
            // Each context value is converted with Convert.ToString; a null context is passed on
            // as null.
            ZProfileCmdXpAdd command = new ZProfileCmdXpAdd {value = _value, source = _source, context = _context?.ToDictionary(x => x.Key, x => System.Convert.ToString(x.Value))};
            ZNewGlob<ZCommandBus>.instance.Publish(command);
            
            // Blocks until Handle stores any XP-changed event; its contents are not inspected.
            yield return new WaitWhile(() => _message == null);

            ZNewGlob<ZEventBus>.instance.UnRegisterHandler<ZProfileEventXpChanged>(this);

            Fetch(new ZAnsSimple(true));
        }

        public void Handle(ZProfileEventXpChanged message)
        {
            _message = message;
        }
    }
}
