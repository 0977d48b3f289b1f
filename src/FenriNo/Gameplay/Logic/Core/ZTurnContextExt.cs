/*
 * Typed getters and event appenders over ZTurnContext, each reading a key from ZTurnContextKey.
 */
using System.Collections.Generic;
using FenriNo.Gameplay.Logic.Dungeon;
using FenriNo.Gameplay.Logic.Ext;
using FenriNo.Settings.Core;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Logic.Core
{
    public static class ZTurnContextExt
    {        
        public static List<ZIEvent> GetGpEvents(this ZTurnContext context)
        {
            return context.GetValue(ZTurnContextKey.gpEvents) as List<ZIEvent>;
        }
        
        public static ZDirection? GetDirection(this ZTurnContext context)
        {
            // The as-cast to ZDirection? gives null instead of throwing when the key is absent or
            // holds another type.
            return context.GetValue(ZTurnContextKey.direction) as ZDirection?;
        }
        
        public static ZHero GetHero(this ZTurnContext context)
        {
            return context.GetValue(ZTurnContextKey.hero) as ZHero;
        }
        
        public static int GetPositionX(this ZTurnContext context)
        {
            // Unboxing to int throws when the key is absent or holds a non-int value, so the
            // position must be set before it is read.
            return (int)context.GetValue(ZTurnContextKey.positionX);
        }
        
        public static int GetPositionY(this ZTurnContext context)
        {
            return (int)context.GetValue(ZTurnContextKey.positionY);
        }
        
        public static void AddGpEvents(this ZTurnContext context, List<ZIEvent> newEvents)
        {
            // Appends into the list already stored under gpEvents instead of storing a new one, so
            // that list must be placed in the context first.
            context.GetGpEvents().AddRangeIfNotNull(newEvents);
        }
        
        public static void AddGpEvents(this ZTurnContext context, ZIEvent newEvents)
        {
            context.GetGpEvents().AddIfNotNull(newEvents);
        }
    }
}
