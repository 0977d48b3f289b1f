/*
 * Highlights one league icon when it matches the chosen league. The serialized league type fixed
 * on each instance is compared with the type passed in, and one of two child objects is switched
 * on.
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
    /// <summary>
    /// Each instance stands for one league, set in the Inspector through _laegueName.
    /// </summary>
    public class ZUiLeagueIconSelectionWidget : MonoBehaviour
    {
        [SerializeField]
        private GameObject _laegueSelection;
        [SerializeField]
        private GameObject _laegueUnselected;
        [SerializeField]
        private ZLeagueSettings.Type _laegueName;

        public ZLeagueSettings.Type leagueName { get { return _laegueName; } }

        /// <summary>
        /// The two objects are always set to opposite states, so exactly one shows after each call.
        /// For example, an instance set to league 3 shows its selected object for type 3 and its
        /// unselected object for any other type.
        /// </summary>
        public void UpdateLeagueSelection(ZLeagueSettings.Type type)
        {
            if(_laegueName == type)
            {
                _laegueSelection.SetActive(true);
                _laegueUnselected.SetActive(false);
            }
            else
            {
                _laegueSelection.SetActive(false);
                _laegueUnselected.SetActive(true);
            }
        }
    }
}
