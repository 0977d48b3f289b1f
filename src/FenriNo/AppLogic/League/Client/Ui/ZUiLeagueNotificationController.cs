/*
 * Widget that only exposes a serialized display duration, set in the Inspector, as a read-only
 * value for other code to read.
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
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Menu.Common;
using FenriNo.Menu.Effects;
using JalriNor.Global;
using FenriNo.Menu.Utils;
using JalriNor.Skeleton;
#endregion
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueNotificationController : JalriNor.Global.ZUiBaseWidget
    {
        [SerializeField]
        private float _duration;

        public float duration { get { return _duration; } }
    }
}
