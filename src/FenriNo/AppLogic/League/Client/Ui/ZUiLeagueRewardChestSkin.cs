/*
 * Sets the chest image sprite from a chest type string; only "mystic" and "legendary" are handled.
 */
using I2.Loc;


#region ns

using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using JalriNor.Global;
#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueRewardChestSkin : MonoBehaviour
    {
        [SerializeField]
        private Image _imageChest;
        [SerializeField]
        public Sprite _spriteChesMystic;
        [SerializeField]
        public Sprite _spriteChesLegendary;

        /// <summary>
        /// The comparison is exact and case-sensitive. Any other string, or null, leaves the
        /// current sprite unchanged.
        /// </summary>
        public void Setup(string chestType)
        {
            if (chestType == "mystic")
            {
                _imageChest.sprite = _spriteChesMystic;
            }
            if (chestType == "legendary")
            {
                _imageChest.sprite = _spriteChesLegendary;
            }
        }
    }
}
