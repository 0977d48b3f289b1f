/*
 * Shows what still gates a PvE location. DoLock looks up the location whose idLocation equals
 * locationId. For each of its unlock conditions, it calls the view updater that DoInit registered
 * for that condition's exact runtime type. League conditions show a character prefab, orb
 * conditions show the player's total orbs against the required value, and level-completion
 * conditions show collected stars against the maximum; conditions of any other type are skipped.
 * locationId has to be set before the widget locks, since the lookup depends on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Menu.Widgets.Unlock;
using FenriNo.Settings;
using FenriNo.Settings.UnlockConditions;
using JalriNor;
using JalriNor.Skeleton;
using FenriNo.Common.Utils;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveGateWidget : ZUiUnlockConditionBaseWidget<ZPveComboUnlockCondition>
    {
        /// <summary>
        /// Maximum stars one level can give; multiplied by the number of listed levels to get the
        /// denominator of the star counter.
        /// </summary>
        private const int _starsPerLevel = 3;

        [SerializeField] private GameObject _goGate;
        [SerializeField] private Text _textFirepower;
        [SerializeField] private Text _textStarsCounter;
        [SerializeField] private Transform _trCharacterWidget;
        [SerializeField] private Transform _trCharacterHolder;
        [SerializeField] private ZLeagueCharacterDictionary _leagueCharDict;
        /// <summary>
        /// Filled in DoInit. Keys are matched against GetType(), so a subclass of a registered
        /// condition type finds no entry and is skipped.
        /// </summary>
        private Dictionary<Type, Action<ZIUnlockCondition>> _updateViewMethods;
        /// <summary>
        /// Cached spawned character; once set, later league updates leave it as it is.
        /// </summary>
        private GameObject _goCharacter;
        private ZPveLocationSettings _locationSettings;
        private string _locationId;

        public string locationId
        {
            get { return _locationId; }
            set { _locationId = value; }
        }

        protected override void DoInit()
        {
            _updateViewMethods = new Dictionary<Type, Action<ZIUnlockCondition>>()
            {
                {
                   typeof(ZReachLeagueUnlockCondition),
                   UpdateViewLeagueCondition
                },
                {
                    typeof(ZReachOrbsValueUnlockCondition),
                    UpdateViewOrbsValue
                },
                {
                    typeof(ZPveCompleteLevelsUnlockCondition),
                    UpdateViewStarsValue
                },
            };
        }

        protected override void DoDidShow(object context)
        {

        }

        protected override void DoLock()
        {
            ZPveLocationSettings ext =
            ZPveManager.instance.locationsSettings.pveLocationSettingsList.Find(x => x.idLocation == locationId);
            foreach (var condition in ext.condition.conditionList)
            {
                if (_updateViewMethods.ContainsKey(condition.GetType()))
                {
                    _updateViewMethods[condition.GetType()](condition);
                }
            }
        }

        public void UpdateView(ZProfileDataPve mapProgress)
        {
            DoUnlock();
        }

        private void UpdateViewLeagueCondition(ZIUnlockCondition condition)
        {
            _trCharacterWidget.gameObject.SetActive(true);
            // The prefab is spawned only on the first call. It is picked from the league
            // dictionary by the condition's league type, parented under _trCharacterHolder, and
            // moved to the holder's origin.
            if (_goCharacter == null)
            {
                ZReachLeagueUnlockCondition leagueCondition = (ZReachLeagueUnlockCondition)condition;
                _goCharacter = ZPrefabric.instance.GetObject(_leagueCharDict[leagueCondition.leagueType], _trCharacterHolder);
                _goCharacter.transform.localPosition = Vector3.zero;
            }
        }

        private void UpdateViewOrbsValue(ZIUnlockCondition condition)
        {
            _goGate.SetActive(true);

            ZReachOrbsValueUnlockCondition orbCondition = (ZReachOrbsValueUnlockCondition)condition;
            // Rich text renders "current/required" in two colours, e.g. 120 owned orbs against a
            // requirement of 200 gives "120/200".
            _textFirepower.text = string.Format(
                "<color=#8B4625FF>{0}</color>/<color=#9B8375FF>{1}</color>",
                ZRitualManager.instance.totalOrbsValue, orbCondition.value
            );
        }

        private void UpdateViewStarsValue(ZIUnlockCondition condition)
        {
            ZPveCompleteLevelsUnlockCondition starsCondition = (ZPveCompleteLevelsUnlockCondition)condition;

            int currentStarsCount = 0;

            // Levels missing from the progress map, and non-positive entries such as -1 for an
            // unlocked but unstarred level, add nothing to the total.
            foreach (var levelNo in starsCondition.levelsToComplete)
            {
                if (ZPveManager.instance.profileData.levelsProgress.ContainsKey(levelNo))
                {
                    int stars = ZPveManager.instance.profileData.levelsProgress[levelNo];
                    if (stars > 0)
                    {
                        currentStarsCount += stars;
                    }
                }
            }
            // Example: levels 1, 2 and 3 with progress {1: 3, 2: -1} give 3 collected out of 3 × 3
            // = 9, shown as "3/9".
            int possibleStarsCount = starsCondition.levelsToComplete.Count * _starsPerLevel;

            _textStarsCounter.text = string.Format(
                "<color=#8B4625FF>{0}</color>/<color=#9B8375FF>{1}</color>",
                currentStarsCount, possibleStarsCount
            );
        }
    }
}
