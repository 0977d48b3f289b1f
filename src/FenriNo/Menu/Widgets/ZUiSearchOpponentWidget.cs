/*
 * Fills and animates the opponent search screen from a gameplay mode's settings.
 * UpdateDungeonSettings sets up the opponent, the totem in Potential mode and the two room panels.
 * PlayEffects and StopEffects start and end a fire effect that depends on both rooms holding orbs.
 * Only one fire action handle is kept, and it is cleared whenever the action is ended.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Pvp.Client.Ui;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.Settings.Ext.Gameplay.Dungeon;
using FenriNo.Settings.Gameplay;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Menu.Widgets
{
    public class ZUiSearchOpponentWidget : ZUiBaseWidget
    {
        [SerializeField]
        private ZUiTotemWidget _totemWidget;
        [SerializeField]
        private ZUiRoomInfoWidget _firstRoomWidget;
        [SerializeField]
        private ZUiRoomInfoWidget _secondRoomWidget;
        [SerializeField]
        private ZUiOpponentWidget _opponentWidget;

        [SerializeField]
        private ZAction _glowEffectAction;
        [SerializeField]
        private ZAction _fireEffectAction;
        [SerializeField]
        private GameObject _fireEffect;
        private ZAction _playedFireEffectAction;
        [SerializeField]
        private ZAspectAction _aspectAction;

        public void UpdateDungeonSettings(ZGameplayModeSettings modeSettings)
        {
            _opponentWidget.Setup(modeSettings.opponent, ZNewGlob<AppLogic.Ritual.Client.ZRitualManager>.instance.profileData);

            var dungeonSetting = modeSettings.dungeonSettings;
            // Gold comes from the dungeon settings. The star and xp arguments of 3 and 10 are
            // stored, but Potential mode hides stars and xp. The orb slots take the orbs of the
            // first two rooms.
            _totemWidget.Setup(ZUiTotemWidget.Mode.Potential,
                ZDungeonSettingsExt.GetGold(dungeonSetting),
                3,
                10,
                dungeonSetting.roomsExplorationSettings[0].orbs,
                dungeonSetting.roomsExplorationSettings[1].orbs);

            // Both room lists are indexed at 0 and 1, so the dungeon settings need at least two
            // entries in each.
            _firstRoomWidget.SetSettings(dungeonSetting.rooms[0], dungeonSetting.roomsExplorationSettings[0], null);
            _secondRoomWidget.SetSettings(dungeonSetting.rooms[1], dungeonSetting.roomsExplorationSettings[1], null);
        }

        public void PlayEffects(ZGameplayModeSettings modeSettings)
        {
            var dungeonSetting = modeSettings.dungeonSettings;
            // Example: orbs 2 and 3 start the effect if none is playing; 2 and 0 end any playing
            // effect; both positive while already playing does nothing.
            if (dungeonSetting.roomsExplorationSettings[0].orbs > 0 && dungeonSetting.roomsExplorationSettings[1].orbs > 0)
            {
                if (_playedFireEffectAction == null)
                {
                    _playedFireEffectAction = null;

                    _playedFireEffectAction = _aspectAction.PlayAction(_fireEffectAction,
                        new[] { new KeyValuePair<string, object>("target", _fireEffect) });

                    return;
                }
            }
            else
            {
                if (_playedFireEffectAction != null)
                {
                    _playedFireEffectAction.End();
                    _playedFireEffectAction = null;
                }
            }
        }

        public void StopEffects()
        {
            if (_playedFireEffectAction != null)
            {
                _playedFireEffectAction.End();
                _playedFireEffectAction = null;
            }
        }
    }
}
