/*
 * Lobby badge for defence. UpdateState counts defence results that are not yet revenged and lost
 * at least one orb. It shows the notification with that count when the count is above zero and
 * hides it otherwise. The notification starts hidden on each show until UpdateState runs.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Defence.Client;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Shield.Client;
using FenriNo.Menu.Common;
using FenriNo.Menu.Utils;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Widgets.Lobby
{
    
    public class ZUiDefenceLobbyWidget : ZUiInteractableWidget, ZIUpdatable
    {
        [SerializeField]
        private ZButton _button;
        [SerializeField]
        private GameObject _notification;
        [SerializeField]
        private Text _unrepliedAttacksCounter;
        [SerializeField]
        private GameObject _content;

        /// <summary>
        /// The badge's content object, where the gold of a defence result flies to.
        /// </summary>
        public GameObject content { get { return _content; } }

        protected override void DoWillShow(object context)
        {
            _notification.SetActive(false);
        }
        
        protected override void DoSetInteraction(bool value)
        {
            _button.interactable = value;
        }

        public void UpdateState()
        {
            var counter = GetUnrepliedAttacks();
            if (counter > 0)
            {
                // The counter text is only written when the count is positive, so while hidden it
                // keeps the previous number.
                _unrepliedAttacksCounter.text = counter.ToString();
                _notification.SetActive(true);
            }
            else
            {
                _notification.SetActive(false);
            }
        }

        /// <summary>
        /// Example: three results, one revenged and one with zero stolen orbs, give a count of 1;
        /// an empty list gives 0 and the badge stays hidden.
        /// </summary>
        private int GetUnrepliedAttacks()
        {
            var result = 0;
            var results = ZNewGlob<ZDefenceManager>.instance.GetDefenceResults();
            foreach (var item in results)
            {
                if (!item.isRevenged && item.stolenOrb > 0)
                {
                    ++result;
                }
            }
            return result;
        }
    }
}
