/*
 * Gives typed access to the events, hero and session entries of a handle context under fixed
 * string keys. The getters check HasValue and return null when the key is absent instead of
 * throwing, and the setters overwrite any earlier value.
 */
using System.Collections.Generic;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Pipeline.Core;
using FenriNo.Gameplay.Logic.Session;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Pipeline.Ext
{
    public static class ZHandleContextExt
    {
        private const string _eventsKey = "events";
        private const string _heroKey = "hero";
        private const string _sessionKey = "session";
        
        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes made to it show up in the
        /// context.
        /// </summary>
        public static List<ZIEvent> GetEvents(this ZHandleContext context)
        {
            List<ZIEvent> list = null;
            if (context.HasValue(_eventsKey))
            {
                list = context.GetValue<List<ZIEvent>>(_eventsKey);
            }

            return list;
        }

        /// <summary>
        /// The first call creates the list, and later calls append to that same list in call order.
        /// A call with no arguments still creates an empty list under the key, and a null array
        /// makes AddRange throw ArgumentNullException.
        /// </summary>
        public static void AddEvents(this ZHandleContext context, params ZIEvent[] events)
        {
            List<ZIEvent> list = null;
            if (!context.HasValue(_eventsKey))
            {
                list = new List<ZIEvent>();
            }
            else
            {
                list = context.GetValue<List<ZIEvent>>(_eventsKey);
            }
            
            list.AddRange(events);

            // Needed only when the list was just created; for an existing list it stores the same
            // instance again.
            context.SetValue(_eventsKey, list);
        }
        
        public static ZHero GetHero(this ZHandleContext context)
        {
            ZHero hero = null;

            if (context.HasValue(_heroKey))
            {
                hero = context.GetValue<ZHero>(_heroKey);
            }

            return hero;
        }
        
        public static void SetHero(this ZHandleContext context, ZHero hero)
        {
            context.SetValue(_heroKey, hero);
        }
        
        public static FennoDorSession GetSession(this ZHandleContext context)
        {
            FennoDorSession session = null;

            if (context.HasValue(_sessionKey))
            {
                session = context.GetValue<FennoDorSession>(_sessionKey);
            }

            return session;
        }
        
        public static void SetSession(this ZHandleContext context, FennoDorSession session)
        {
            context.SetValue(_sessionKey, session);
        }
    }
}
