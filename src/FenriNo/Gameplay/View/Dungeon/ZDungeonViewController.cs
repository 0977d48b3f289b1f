using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Gameplay.Common.Events.Hero;
using FenriNo.Settings.Dungeon;
using FenriNo.Settings.Ext.Gameplay.Dungeon.Room;
using FenriNo.Skeleton.Events;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
    /// <summary>
    /// The views of one dungeon: a room view per room, laid out one above the other. Only the room
    /// the hero is in is active, so only its items follow the gameplay events.
    /// </summary>
    public class ZDungeonViewController : MonoBehaviour, ZIEventHandler<ZGpEventHeroRoomTransfered>
    {
        private readonly List<ZRoomViewController> _rooms = new List<ZRoomViewController>();
        private readonly List<ZRoomViewSkin> _skins = new List<ZRoomViewSkin>();

        public ZRoomViewController activeRoom { get; private set; }

        public IEnumerable<ZRoomViewController> rooms
        {
            get { return _rooms; }
        }

        public ZRoomViewController GetRoomView(int roomIndex)
        {
            return roomIndex >= 0 && roomIndex < _rooms.Count ? _rooms[roomIndex] : null;
        }

        /// <summary>
        /// Rooms are built with the explore mode applied, as the gameplay builds them, so gates
        /// that lead nowhere show as towers.
        /// </summary>
        public IEnumerator Init(ZDungeonSettings dungeonSettings)
        {
            float roomY = 0f;
            for (int roomIt = 0; roomIt < dungeonSettings.rooms.Count; roomIt++)
            {
                // A room's clone with the mode applied has no size: the size is the stored room's.
                var storedSettings = (ZRoomSettings)ZSettingsManager.instance.GetRepository().Get(dungeonSettings.rooms[roomIt].roomId.value).value;
                var roomSettings = storedSettings.ApplyMode(dungeonSettings, dungeonSettings.exploreModeSettings);
                var explorationSettings = dungeonSettings.roomsExplorationSettings[roomIt];

                var roomObject = new GameObject(string.Format("room_{0}", roomIt));
                roomObject.transform.SetParent(transform, false);
                roomObject.transform.localPosition = new Vector3(0f, roomY, 0f);
                roomY += (storedSettings.size.y + ZRoomViewController.yMarginCells) * ZDungeonViewConsts.cellSize.y;

                var room = roomObject.AddComponent<ZRoomViewController>();
                room.indexInDungeon = roomIt;
                _rooms.Add(room);

                yield return room.Init(roomSettings, explorationSettings, dungeonSettings.exploreModeSettings, GetSkins(explorationSettings.skin));
            }

            activeRoom = _rooms.Count > 0 ? _rooms[0] : null;

            ZEventBus.GetBus("gameplay").RegisterHandler<ZGpEventHeroRoomTransfered>(this);
        }

        /// <summary>
        /// Shows the active room and lets its items follow the gameplay.
        /// </summary>
        public IEnumerator Enter()
        {
            yield return activeRoom.SetVisible(true);
            yield return activeRoom.SetActive(true);
            SetItemsActive(activeRoom, true);
        }

        public void Handle(ZGpEventHeroRoomTransfered message)
        {
            StartCoroutine(CoChangeRoom(message.fromRoomIndex, message.toRoomIndex));
        }

        private void OnDestroy()
        {
            ZEventBus.GetBus("gameplay").UnRegisterHandler<ZGpEventHeroRoomTransfered>(this);
        }

        private IEnumerator CoChangeRoom(int fromRoomIndex, int toRoomIndex)
        {
            var fromRoom = GetRoomView(fromRoomIndex);
            SetItemsActive(fromRoom, false);
            yield return fromRoom.SetActive(false);

            activeRoom = GetRoomView(toRoomIndex);
            yield return Enter();
        }

        private static void SetItemsActive(ZRoomViewController room, bool value)
        {
            foreach (var item in room.GetRoomItemViews())
            {
                if (item.isActive != value)
                {
                    item.isVisible = true;
                    item.isActive = value;
                }
            }
        }

        /// <summary>
        /// The skin a room asks for, made once per dungeon.
        /// </summary>
        private List<ZRoomViewSkin> GetSkins(int skinId)
        {
            if (!_skins.Exists(x => x.id == skinId))
            {
                var skin = new ZRoomViewSkin { id = skinId, name = string.Format("room_skin_{0}", skinId) };
                skin.instance.transform.SetParent(transform, false);
                _skins.Add(skin);
            }

            return _skins;
        }
    }
}
