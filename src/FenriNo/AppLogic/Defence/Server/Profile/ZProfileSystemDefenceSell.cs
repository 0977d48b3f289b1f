/*
 * Part of the defence profile system that handles selling a sealed map. The map is looked up by id
 * among the profile's sealed maps; a null or unknown map publishes a sell-failed event and changes
 * nothing. Otherwise the map is removed and earn commands for gold and gems are published with the
 * map id as context. A sold event and the updated sealed list then follow, both under the
 * command's transaction id.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Server.Profile
{
    /// <summary>
    /// Selling a sealed map from the inventory: the map leaves the profile and its rarity's sell
    /// price (gold and gems) is earned.
    /// </summary>
    public partial class ZProfileSystemDefence
    {
        public void Handle(ZProfileCmdDefenceMapSell message)
        {
            var sealedMaps = _dataProvider.data.defence.sealedMaps;
            // Matching by id means the profile's own instance is removed and published, not the
            // one sent in the message.
            var map = message.map == null ? null : sealedMaps.Find(x => x.id == message.map.id);
            if (map == null)
            {
                PublishEvents(new ZProfileEventDefenceMapSellFailed
                {
                    transactionId = message.transactionId,
                    map = message.map,
                    error = "The profile has no such sealed map to sell",
                });
                return;
            }

            var raritySettings = _rarityTableSettings.rarities.Find(x => x.value == map.rarity);
            sealedMaps.Remove(map);
            var context = new Dictionary<string, string> { { "defence_map", map.id } };
            // A rarity without settings, or with a price of zero or less, pays nothing in that
            // currency, but the map is still removed.
            if (raritySettings != null && raritySettings.goldBySell > 0)
            {
                PublishCommands(new ZProfileCmdTryEarnGold { value = raritySettings.goldBySell, source = "defence_map_sell", context = context });
            }
            if (raritySettings != null && raritySettings.gemsBySell > 0)
            {
                PublishCommands(new ZProfileCmdTryEarnGems { value = raritySettings.gemsBySell, source = "defence_map_sell", context = context });
            }
            PublishEvents(
                new ZProfileEventDefenceMapSold { transactionId = message.transactionId, map = map },
                new ZProfileEventDefenceMapsSealedUpdated { transactionId = message.transactionId, maps = sealedMaps });
        }
    }
}
