/*
 * Shows a defence map reward as a sealed map widget of the reward's rarity, with the reward count
 * as text, and keeps the map from reacting to input.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using FenriNo.AppLogic.Defence.Common;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Client.Ui;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
    public class ZUiRewardDefenceMapWidget : ZUiRewardWidget<ZRewardDefenceMapSettings>
    {
        [SerializeField]
        private ZUiDefenceMapSealedWidget _defenceMap;

        [SerializeField]
        private Text _textCount;

        protected override void DoSetup(ZRewardDefenceMapSettings reward, object context = null)
        {
            // The sealed settings exist only for display, so each setup gives them a new random
            // id.
            _defenceMap.Init(new ZDefenceMapSealedSettings
            {
                id = Guid.NewGuid().ToString(),
                rarity = reward.rarity
            });

            _defenceMap.isInteractable = false;
            _defenceMap.isVisible = true;

            if (_textCount != null)
            {
                _textCount.text = ZMenuUtils.GetString(reward.count);
            }
        }
    }
}
