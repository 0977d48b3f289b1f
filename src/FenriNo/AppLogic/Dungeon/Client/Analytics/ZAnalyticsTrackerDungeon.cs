/*
 * Sends dungeon analytics events from profile-bus messages and from a polling coroutine. DoBegin
 * subscribes to the "profile_set" event and registers three "appLogic" bus handlers, and DoEnd
 * undoes all of them. Orbs generator messages are tracked as they arrive. A gold generator
 * devastation, or the profile being set, starts a coroutine that checks gold mining progress once
 * a second. When progress reaches 1.0 it tracks "gold_mine_full" and clears the coroutine handle.
 */
using UnityEngine;
using FenriNo.Common.Messaging;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Dungeon.Common.Profile;

namespace FenriNo.AppLogic.Dungeon.Client.Analytics
{
    public class ZAnalyticsTrackerDungeon : ZAnalyticsTrackerT<ZAnalyticsEventDungeon>,
        Skeleton.Events.ZIEventHandler<ZProfileEventOrbsGeneratorReadyToDevastate>,
        Skeleton.Events.ZIEventHandler<ZProfileEventOrbsGeneratorDevasted>,
        Skeleton.Events.ZIEventHandler<ZProfileEventGoldGeneratorDevasted>
    {
        /// <summary>
        /// Handle of the running gold-mine polling coroutine, or null when none runs. Handle(gold)
        /// reads it to avoid starting a second poll, and DoEnd reads it to stop the poll.
        /// </summary>
        private Coroutine _coCheckMine;

        protected override void DoBegin()
        {
            ZObjectExtEvent.SubscribeEvent(this, "profile_set", OnProfileInited);
            
            var bus = ZEventBus.GetBus("appLogic");
            
            bus.RegisterHandler<ZProfileEventOrbsGeneratorReadyToDevastate>(this);  
            bus.RegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
            bus.RegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
        }

        protected override void DoEnd()
        {
            // StopCoroutine is only called when a poll is actually running.
            if (_coCheckMine != null)
            {
                StopCoroutine(_coCheckMine);
            }
            
            ZObjectExtEvent.TryUnsubscribeEvent(this, "profile_set", OnProfileInited);
           
            var bus = ZEventBus.GetBus("appLogic");

            bus.UnRegisterHandler<ZProfileEventOrbsGeneratorReadyToDevastate>(this);
            bus.UnRegisterHandler<ZProfileEventOrbsGeneratorDevasted>(this);
            bus.UnRegisterHandler<ZProfileEventGoldGeneratorDevasted>(this);
        }

        public void Handle(ZProfileEventOrbsGeneratorReadyToDevastate message)
        {
            TrackEvent("stone_stove_stone_ready");
        }
        
        public void Handle(ZProfileEventOrbsGeneratorDevasted message)
        {
            TrackEvent("stone_stove_stone_taken", "stone_power", message.devastatedValue); 
        }

        public void Handle(ZProfileEventGoldGeneratorDevasted message)
        {
            // A devastation while a poll is already running reuses that poll, so "gold_mine_full"
            // is still tracked once per fill.
            if (_coCheckMine == null)
            {
                _coCheckMine = StartCoroutine(CoCheckGoldGenerator());
            }
        }

        private void OnProfileInited(JalriNor.Global.ZEventContext context)
        {
            _coCheckMine = StartCoroutine(CoCheckGoldGenerator());
        }

        System.Collections.IEnumerator CoCheckGoldGenerator()
        {
            // Polls once per second, so the event can lag the real moment of fullness by up to a
            // second. For example, if progress reaches 1.0 on the third check, the event fires
            // after about three seconds.
            while (ZDungeonManager.instance.goldMiningProgress < 1.0f)
            {
                yield return new WaitForSeconds(1.0f);
            }
            
            TrackEvent("gold_mine_full");
            
            // Clearing the handle lets the next gold devastation start a new poll.
            _coCheckMine = null;
        }
    }
}
