/*
 * Shows a single reward line by making the object visible and writing its formatted text.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueRewardItem : MonoBehaviour
    {
        [SerializeField]
        public string rerwardKey;
        [SerializeField]
        private Text _textRewardValue;

        public void Setup(ZRewardBaseSettings reward)
        {
            // The object is activated here, so items can start hidden and appear only once given a
            // reward.
            gameObject.SetActive(true);
            _textRewardValue.text = ZMenuUtils.ConvertRewardString(reward);
        }
    }
}
