/*
 * Serializable room events that implement ZIEvent directly and are all keyed by a room index. Gate
 * events carry a border type, monster events carry id lists, and danger events carry cell
 * settings.
 */
using System;
using System.Collections.Generic;
using FenriNo.Settings.Core;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Hero;
using FenriNo.Skeleton.Events;

namespace FenriNo.Gameplay.Common.Events.Dungeon.Room
{
    [Serializable]
    public class ZGpEventActiveMonstersUpdated : ZIEvent
    {
        public int roomIndex;
        /// <summary>
        /// When published through ZMessageBus, the binary clone copies this list as well, so a
        /// handler's changes to it do not reach the publisher's list.
        /// </summary>
        public List<ZGameplayId> activeMonstersId;
    }

    [Serializable]
    public class ZGpEventDangerousCellsUpdated : ZIEvent
    {
        public int roomIndex;
        public List<ZDangerCellSettings> dangerousCells;
    }

    [Serializable]
    public class ZGpEventGateClosed : ZIEvent
    {
        public int roomIndex;
        public ZBorderType borderType;
    }

    [Serializable]
    public class ZGpEventGateOpened : ZIEvent
    {
        public int roomIndex;
        public ZBorderType borderType;
    }

    [Serializable]
    public class ZGpEventInactiveMonstersUpdated : ZIEvent
    {
        public int roomIndex;
        public List<ZGameplayId> inactiveMonstersId;
    }
}
