/*
 * Refreshes the two room panels each time the widget is about to show. Dungeon settings are
 * rebuilt from the user's name, the dungeon profile's object grades and the defence manager's two
 * maps. Rooms 0 and 1 of the result, with their exploration settings and matching maps, then go to
 * the first and second room widgets.
 */
using UnityEngine;
using FenriNo.AppLogic.Dungeon.Client;
using FenriNo.AppLogic.User.Common.Profile;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Screens {
    public class ZUiHeroDungeonWidget : ZUiBaseWidget {
        #region Serialized Fields
        [SerializeField]
        private ZUiRoomInfoWidget _firstRoomWidget;

        [SerializeField]
        private ZUiRoomInfoWidget _secondRoomWidget;
        #endregion

        #region Properties
        public ZUiRoomInfoWidget secondRoomWidget {
            get {
                return _secondRoomWidget;
            }
        }

        public ZUiRoomInfoWidget firstRoomWidget {
            get {
                return _firstRoomWidget;
            }
        }
        #endregion

        #region UIWidget
        protected override void DoWillShow(object context) {
            UpdateSettings();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Index 0 pairs with the first defence map and index 1 with the second, the same order in
        /// which the maps are passed to the factory.
        /// </summary>
        private void UpdateSettings() {
            var dungeonProfileData = ZNewGlob<ZDungeonManager>.instance.profileDataDungeon;
            var profileDataUser = ZNewGlob<Profile.ZProfileManager>.instance.profile.user;

            //dungeon
            var dungeonSettings = Gameplay.Controller.ZDungeonSettingsFactory.instance.ConstructDungeonSettings(profileDataUser.name,
                dungeonProfileData.objectsGrades,
                new AppLogic.Defence.Common.Settings.ZDefenceMapUnsealedSettings[] { ZNewGlob<AppLogic.Defence.Client.ZDefenceManager>.instance.firstDefenceMap, ZNewGlob<AppLogic.Defence.Client.ZDefenceManager>.instance.secondDefenceMap });

            //view
            _firstRoomWidget.SetSettings(dungeonSettings.rooms[0], dungeonSettings.roomsExplorationSettings[0], ZNewGlob<AppLogic.Defence.Client.ZDefenceManager>.instance.firstDefenceMap);
            _secondRoomWidget.SetSettings(dungeonSettings.rooms[1], dungeonSettings.roomsExplorationSettings[1], ZNewGlob<AppLogic.Defence.Client.ZDefenceManager>.instance.secondDefenceMap);
        }
        #endregion
    }
}
