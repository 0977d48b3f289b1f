using I2.Loc;


#region ns

using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Moneys;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Missions;
using FenriNo.Menu.Shop;
using FenriNo.Menu.Chests;
using FenriNo.Menu.Traits;
using JalriNor.Global;
using zLibNetwork.Data.Common.Binders;
using FenriNo.Menu.Traits;
using FenriNo.Menu.Shields;
using FenriNo.Menu.Leaderboard;
using FenriNo.Menu.Connection.OneHourUrl;
using FenriNo.Menu.Utils;
using JalriNor.Skeleton;
#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    /// <summary>
    /// Holds only a display duration set in the inspector. This class contains no logic that uses
    /// it.
    /// </summary>
    public class ZUiLeagueNotificationController : JalriNor.Global.ZUiBaseWidget
    {
        [SerializeField]
        private float _duration;

        /// <summary>
        /// Read-only. It stays 0 unless a value is set on the serialized field.
        /// </summary>
        public float duration { get { return _duration; } }
    }
}
