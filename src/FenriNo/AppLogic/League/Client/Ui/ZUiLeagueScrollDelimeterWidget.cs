/*
 * Reward row placed between the rating groups; it relies entirely on the base reward setup and the
 * empty hook.
 */
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.League.Common.Settings;

using FenriNo.AppLogic.Reward.Common.Settings;
using JalriNor.Global;
namespace FenriNo.AppLogic.League.Client.Ui
{
    public class ZUiLeagueScrollDelimeterWidget : ZUiLeagueScrollHeaderBaseWidget { 

    }
}
