/*
 * Reports changes to the player's consumables as analytics events. It covers gems, gold, keys,
 * upgrade chips and power-ups, each taken from its own profile event on the "appLogic" bus. Each
 * Handle method turns its event into a resource name and a signed amount and passes them to
 * TrackChange. TrackChange chooses between an earn event and a spend event by the sign of the
 * amount. DoBegin and DoEnd register and unregister the same five event types.
 */
using System;
using UnityEngine;
using FenriNo.Common.Messaging;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using FenriNo.AppLogic.Consumables.Common.Profile;

namespace FenriNo.AppLogic.Consumables.Client.Analytics
{
    public class ZAnalyticsTrackerConsumables : ZAnalyticsTrackerT<ZAnalyticsEventResources>,
        ZIEventHandler<ZProfileEventGemsChanged>, ZIMessageHandler<ZProfileEventGemsChanged>,
        ZIEventHandler<ZProfileEventGoldChanged>, ZIMessageHandler<ZProfileEventGoldChanged>,
        ZIEventHandler<ZProfileEventKeysChanged>, ZIMessageHandler<ZProfileEventKeysChanged>,
        ZIEventHandler<ZProfileEventChipsChanged>, ZIMessageHandler<ZProfileEventChipsChanged>,
        ZIEventHandler<ZProfileEventPowerUpChanged>, ZIMessageHandler<ZProfileEventPowerUpChanged>
    {
        private const string _gemsResourceName = "gems";
        private const string _goldResourceName = "gold";
        private const string _keysResourceName = "keys";
        /// <summary>
        /// The format strings get a per-item suffix, so each chip key or power-up type is tracked
        /// as its own resource.
        /// </summary>
        private const string _chipResourceNameFormat = "chip-{0}";
        private const string _powerupResourceNameFormat = "powerup-{0}";
        
        protected override void DoBegin()
        {
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGemsChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventGoldChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventKeysChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventChipsChanged>(this);
            ZEventBus.GetBus("appLogic").RegisterHandler<ZProfileEventPowerUpChanged>(this);
        }

        protected override void DoEnd()
        {
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGemsChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventGoldChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventKeysChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventChipsChanged>(this);
            ZEventBus.GetBus("appLogic").UnRegisterHandler<ZProfileEventPowerUpChanged>(this);
        }

        public void Handle(ZProfileEventGemsChanged message)
        {
            TrackChange(_gemsResourceName, message.delta, message.initiator);
        }

        public void Handle(ZProfileEventGoldChanged message)
        {
            TrackChange(_goldResourceName, message.delta, message.initiator);
        }

        public void Handle(ZProfileEventKeysChanged message)
        {
            TrackChange(_keysResourceName, message.delta, message.initiator);
        }

        public void Handle(ZProfileEventChipsChanged message)
        {
            // This event carries no delta, so the change is computed from the two values; for
            // example, old 3 and new 8 gives +5, which is reported as an earn.
            TrackChange(string.Format(_chipResourceNameFormat, message.targetObjectType), message.newValue - message.oldValue, message.initiator);
        }

        public void Handle(ZProfileEventPowerUpChanged message)
        {
            // The enum name is lowercased, so a power-up value named Blizzard is tracked as
            // "powerup-blizzard".
            TrackChange(string.Format(_powerupResourceNameFormat, message.powerUpType.ToString().ToLower()), message.delta, message.initiator);
        }

        /// <summary>
        /// The "unknown" default is used only when the argument is left out; every handler here
        /// passes message.initiator, so a null initiator is passed on as null.
        /// </summary>
        private void TrackChange(string resourceName, int value, string initiator = "unknown")
        {
            // Only strictly positive amounts count as earned, so a zero change falls into the
            // spent branch and is reported with value 0.
            if (value > 0)
            {
                // An initiator of "offer", "shop" or "dhud" marks the earning as a purchase; any
                // other initiator, including null, is marked "game".
                TrackEvent("resource_earn",
                    "resource_name", resourceName,
                    "resource_value", value,
                    "resource_source", initiator,
                    "resource_source_type", (initiator == "offer" || initiator == "shop" || initiator == "dhud") ? "purchase" : "game"
                    );
            }
            else
            {
                // Spending is reported as a positive size, for example -50 gold becomes
                // resource_value 50, and the initiator is recorded as the destination.
                TrackEvent("resource_spent",
                    "resource_name", resourceName,
                    "resource_value", Mathf.Abs(value),
                    "resource_destination", initiator);
            }
        }
    }
}
