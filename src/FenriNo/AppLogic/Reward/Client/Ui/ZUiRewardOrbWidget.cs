/*
 * Shows an orb reward whose number is exposed as a float value that updates both the orb widget
 * and the text. When the reward has a positive booster, extra actions play after the normal show
 * action and before the normal hide action. Each booster action gets the content object plus from
 * and to values running from the base value to the boosted value.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using FenriNo.AppLogic.Ritual.Client.Ui;
using FenriNo.AppLogic.Ritual.Common.Reward;
using JalriNor.Logic.Actions;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
    public class ZUiRewardOrbWidget :ZUiRewardWidget<ZRewardOrbSettings>, ZIValuable
    {
        [SerializeField]
        private ZUiOrbWidget _orbWidget;

        [SerializeField]
        private Text _textValue;

        [Space]
        [Header("Booster")]
        [SerializeField]
        private ZAction _showBoosterAction;
        [SerializeField]
        private ZAction _hideBoosterAction;

        private int _value;
        /// <summary>
        /// Reads return the stored int, so a float that was set comes back truncated.
        /// </summary>
        public float value
        {
            get
            {
                return _value;
            }

            set
            {
                // The cast truncates toward zero, so 3.9 is stored and shown as 3.
                _value = (int)value;

                if (_orbWidget != null)
                {
                    _orbWidget.value = _value;
                }

                if (_textValue != null)
                {
                    _textValue.text = ZMenuUtils.GetString(_value);
                }
            }
        }

        protected override void DoSetup(ZRewardOrbSettings reward, object context = null)
        {
            value = reward.value;
        }

        /// <summary>
        /// The base show action finishes before the booster action starts. Example: value 10 with
        /// booster 5 plays the booster action with from 10 and to 15.
        /// </summary>
        protected override IEnumerator DoShow(ZAspectAction aspectAction)
        {
            if (_showAction != null)
            {
                ZAction playingAction = aspectAction.PlayAction(_showAction, new object[] {ZActionKey.target, _content});
                yield return aspectAction.WaitAction(playingAction);
            }

            if (_reward.booster > 0 && _showBoosterAction != null)
            {
                ZAction playingAction = aspectAction.PlayAction
                    ( _showBoosterAction,new List<KeyValuePair<string, object>>()
                    {
                        new KeyValuePair<string, object>(ZActionKey.target, _content),
                        new KeyValuePair<string, object>(ZActionKey.from, (float)_reward.value),
                        new KeyValuePair<string, object>(ZActionKey.to, (float)(_reward.value + _reward.booster))
                    });

                yield return aspectAction.WaitAction(playingAction);
            }
        }

        /// <summary>
        /// Reverses the show order: the booster action plays first, then the base hide action. Both
        /// use the same from and to values as in DoShow.
        /// </summary>
        protected override IEnumerator DoHide(ZAspectAction aspectAction)
        {
            if (_reward.booster > 0 && _hideBoosterAction != null)
            {
                ZAction playingAction = aspectAction.PlayAction
                    (_hideBoosterAction, new List<KeyValuePair<string, object>>()
                    {
                        new KeyValuePair<string, object>(ZActionKey.target, _content),
                        new KeyValuePair<string, object>(ZActionKey.from, (float)_reward.value),
                        new KeyValuePair<string, object>(ZActionKey.to, (float)(_reward.value + _reward.booster))
                    });

                yield return aspectAction.WaitAction(playingAction);
            }

            if (_hideAction != null)
            {
                ZAction playingAction = aspectAction.PlayAction(_hideAction, new object[] { ZActionKey.target, _content });
                yield return aspectAction.WaitAction(playingAction);
            }
        }
    }
}
