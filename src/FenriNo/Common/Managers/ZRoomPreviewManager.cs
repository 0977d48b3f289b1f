using System.Collections;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.Gameplay.Controller;
using FenriNo.Gameplay.View.Dungeon;
using FenriNo.Profile;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Common.Managers
{
    /// <summary>
    /// The room of one defence map as the workshop shows it: the map's room built with the
    /// player's grades. One preview at a time; the map stays chosen after the preview is cleared,
    /// until the caller drops it.
    /// </summary>
    public class ZRoomPreviewManager : ZNewGlob<ZRoomPreviewManager>
    {
        private ZDungeonViewController _preview;

        public ZDefenceMapUnsealedSettings currentMap { get; set; }

        /// <summary>
        /// Replaces the preview with the room of that map and shows it once built.
        /// </summary>
        public IEnumerator Set(ZDefenceMapUnsealedSettings map)
        {
            Clear();
            currentMap = map;

            var dungeonSettings = ZDungeonSettingsFactory.instance.ConstructDungeonSettings(
                ZNewGlob<ZProfileManager>.instance.profile.user.name,
                ZNewGlob<ZDungeonManager>.instance.profileDataDungeon.objectsGrades,
                map);

            var previewObject = new GameObject(string.Format("room_preview_{0}", map.id));
            previewObject.transform.SetParent(transform, false);
            var preview = previewObject.AddComponent<ZDungeonViewController>();
            _preview = preview;

            yield return preview.Init(dungeonSettings);

            // A later Set or Clear while this one was building has replaced or dropped it.
            if (_preview == preview && preview.activeRoom != null)
            {
                yield return preview.activeRoom.SetVisible(true);
            }
        }

        public void Clear()
        {
            if (_preview != null)
            {
                Destroy(_preview.gameObject);
                _preview = null;
            }
        }
    }
}
