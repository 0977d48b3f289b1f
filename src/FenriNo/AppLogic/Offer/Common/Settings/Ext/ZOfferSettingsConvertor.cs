/*
 * Turns JSON settings sections into typed offer settings, each parser returning a SettingsInfo
 * that pairs a ZSettingsKey key with the parsed object. Node map sections become lists of node id
 * sequences. Offer description sections become ZOfferSettings whose rewards are built by
 * ZRewardSettingsFactory from a "key-count" string. Node description sections are flat rows merged
 * into nodes grouped by trigger and offer. One-time and time-limited sections share the same
 * parsing and differ only in the ZOfferType used for the key and the settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Offer.Common.Settings.Ext
{
    public class ZOfferSettingsConvertor : ZJsonBaseSettingsConvertor
    {
        /// <summary>
        /// Each read builds a new dictionary that maps a JSON section name to its parser; the
        /// one-time and time-limited sections of each kind share one parsing routine.
        /// </summary>
        protected override Dictionary<string, Func<JObject, SettingsInfo>> parseMethods
        {
            get
            {
                return new Dictionary<string, Func<JObject, SettingsInfo>>()
                {
                    { "one_time_nodes_map", ParseOneTimeNodesMap },
                    { "time_limited_nodes_map", ParseTimeLimitedNodesMap },
                    { "one_time_offers_description", ParseOneTimeOfferSettings },
                    { "time_limited_offers_description", ParseTimeLimitedOfferSettings },
                    { "one_time_nodes_description", ParseOneTimeNodeSettings },
                    { "time_limited_nodes_description", ParseTimeLimitedNodeSettings },
                };
            }
        }

        private SettingsInfo ParseOneTimeNodesMap(JObject section)
        {
            ZNodesMapSettings offersList = ParseNodesMap(section);

            SettingsInfo info = new SettingsInfo();
            // The key comes from ZSettingsKey with the offer type boxed in an object array, the
            // form its methods read as args[0].
            info.key = ZSettingsKey.GetKeyForOfferNodesMap(new object[] { ZOfferType.OneTime });
            info.settings = offersList;

            return info;
        }

        private SettingsInfo ParseTimeLimitedNodesMap(JObject section)
        {
            ZNodesMapSettings offersList = ParseNodesMap(section);

            SettingsInfo info = new SettingsInfo();
            info.key = ZSettingsKey.GetKeyForOfferNodesMap(new object[] { ZOfferType.TimeLimited });
            info.settings = offersList;

            return info;
        }

        /// <summary>
        /// Expects an "items" array whose entries each hold a "nodes_sequance" array of node ids;
        /// for example items [{"nodes_sequance":["a","b"]}] gives one sequence ["a","b"], with the
        /// order of items and ids kept.
        /// </summary>
        private ZNodesMapSettings ParseNodesMap(JObject section)
        {
            ZNodesMapSettings mapSettings = new ZNodesMapSettings();

            JArray itemsArray = section.Value<JArray>("items");
            mapSettings.nodesMap = new List<ZNodesMapSettings.ZNodesSequance>();
            foreach (JToken item in itemsArray)
            {
                ZNodesMapSettings.ZNodesSequance list = new ZNodesMapSettings.ZNodesSequance();
                JArray nodesIds = item.Value<JArray>("nodes_sequance");
                foreach (JToken nodeId in nodesIds)
                {
                    // ZNodesSequance creates its list in its constructor, so ids can be added
                    // directly.
                    list.nodesSequance.Add(nodeId.ToObject<string>());
                }

                mapSettings.nodesMap.Add(list);
            }

            return mapSettings;
        }

        private SettingsInfo ParseOneTimeOfferSettings(JObject section)
        {
            ZOfferSettingsHolder settingsHolder = ParseOffersSettings(section, ZOfferType.OneTime);

            SettingsInfo info = new SettingsInfo();
            info.key = ZSettingsKey.GetKeyForOfferSettings(new object[] { ZOfferType.OneTime });
            info.settings = settingsHolder;

            return info;
        }

        private SettingsInfo ParseTimeLimitedOfferSettings(JObject section)
        {
            ZOfferSettingsHolder settingsHolder = ParseOffersSettings(section, ZOfferType.TimeLimited);

            SettingsInfo info = new SettingsInfo();
            info.key = ZSettingsKey.GetKeyForOfferSettings(new object[] { ZOfferType.TimeLimited });
            info.settings = settingsHolder;

            return info;
        }

        /// <summary>
        /// Builds one ZOfferSettings per entry of "items" and tags each with the caller's
        /// offerType; the offer type is not read from the item itself.
        /// </summary>
        private ZOfferSettingsHolder ParseOffersSettings(JObject section, ZOfferType offerType)
        {
            ZOfferSettingsHolder offersHolder = new ZOfferSettingsHolder();

            JArray itemsArray = section.Value<JArray>("items");
            
            foreach (JToken offer in itemsArray)
            {
                List<ZRewardBaseSettings> rewardsList = new List<ZRewardBaseSettings>();
                // Each reward entry gives a group, a key and a count in "reward_param_1" to
                // "reward_param_3".
                JArray rewardsArray = offer.Value<JArray>("reward_params");
                ZOfferSettings offerSettings;

                foreach (JToken reward in rewardsArray)
                {
                    string rewardGroup = reward.Value<string>("reward_param_1");
                    string rewardKey = reward.Value<string>("reward_param_2");
                    rewardKey = ProcessRewardGroup(rewardGroup, rewardKey);
                    // A reward whose processed key is "empty" is skipped. Because the chip,
                    // powerup, chest and defence_map groups prefix the key, only a group outside
                    // those four can yield "empty" here.
                    if (rewardKey != "empty")
                    {
                        // The count is read only for rewards that are kept.
                        int rewardCount = reward.Value<int>("reward_param_3");

                        // The factory receives "key-count". For example, group "defence_map", key
                        // "rare" and count 2 give "defence_map-2-2", and an unlisted group with
                        // key "coins" and count 80 gives "coins-80".
                        ZRewardBaseSettings rewardSetting = ZRewardSettingsFactory.Create(string.Format("{0}-{1}", rewardKey, rewardCount));

                        rewardsList.Add(rewardSetting);
                    }
                }

                // Prices stay as the strings given in the JSON; only the price type is mapped to
                // an enum.
                offerSettings = new ZOfferSettings()
                {
                    id = offer.Value<string>("id_offer"),
                    type = offerType,
                    priceType = GetPriceType(offer.Value<string>("price_type")),
                    priceOffer = offer.Value<string>("price_offer"),
                    priceCrossed = offer.Value<string>("price_crossed"),
                    discount = offer.Value<int>("discount"),
                    duration = offer.Value<int>("duration"),
                    rewards = rewardsList,
                };

                offersHolder.items.Add(offerSettings);
            }

            return offersHolder;
        }

        /// <summary>
        /// Returns the key unchanged for any group not handled below. For chip, powerup or chest it
        /// returns "group-key", so "chest" and "gold" give "chest-gold".
        /// </summary>
        private string ProcessRewardGroup(string rewardGroup, string rewardKey)
        {
            string res = rewardKey;
            if (rewardGroup == "chip" || rewardGroup == "powerup" || rewardGroup == "chest")
            {
                res = rewardGroup + "-" + rewardKey;
            }

            // defence_map is specific group witch requared individual parsing based on rewardKey
            if (rewardGroup == "defence_map")
            {
                // Common, rare and epic are mapped to their numbers; any other key, such as "3",
                // is used unchanged.
                if(rewardKey == "common")
                    rewardKey = "1"; // "defence_map-[1..3]"  1 - common,  2 - rare,  3 - epic;
                if(rewardKey == "rare")
                    rewardKey = "2";
                if(rewardKey == "epic")
                    rewardKey = "3";

                // Built from rewardKey, so the number set above replaces the common/rare/epic name.
                res = rewardGroup + "-" + rewardKey;
            }

            return res;
        }

        /// <summary>
        /// Maps the JSON price type names to ZOfferPriceType; any other value, including null,
        /// matches no case and leaves InApp.
        /// </summary>
        private ZOfferPriceType GetPriceType(string str)
        {
            ZOfferPriceType type = ZOfferPriceType.InApp;
            switch (str)
            {
                case "in_app":
                    type = ZOfferPriceType.InApp;
                    break;
                case "share_fb":
                    type = ZOfferPriceType.ShareFb;
                    break;
                case "ad":
                    type = ZOfferPriceType.WatchAd;
                    break;
                case "youtube":
                    type = ZOfferPriceType.WatchYoutube;
                    break;
            }

            return type;
        }

        private SettingsInfo ParseOneTimeNodeSettings(JObject section)
        {
            ZNodeSettingsHolder nodeHolder = ParseNodeSettings(section);

            SettingsInfo info = new SettingsInfo();
            info.key = ZSettingsKey.GetKeyForOfferNodeSettings(new object[] { ZOfferType.OneTime });
            info.settings = nodeHolder;

            return info;
        }

        private SettingsInfo ParseTimeLimitedNodeSettings(JObject section)
        {
            ZNodeSettingsHolder nodeHolder = ParseNodeSettings(section);

            SettingsInfo info = new SettingsInfo();
            info.key = ZSettingsKey.GetKeyForOfferNodeSettings(new object[] { ZOfferType.TimeLimited });
            info.settings = nodeHolder;

            return info;
        }

        /// <summary>
        /// Reads each entry of "items" as one flat row naming a node, a trigger, an offer and one
        /// condition, then merges the rows into nodes.
        /// </summary>
        private ZNodeSettingsHolder ParseNodeSettings(JObject section)
        {
            List<NodeData> nodesData = new List<NodeData>();

            JArray itemsArray = section.Value<JArray>("items");
            foreach (JToken nodeData in itemsArray)
            {
                NodeData node = new NodeData()
                {
                    nodeId = nodeData.Value<string>("id_node"),
                    triggerId = nodeData.Value<string>("id_trigger"),
                    offerId = nodeData.Value<string>("id_offer"),
                    conditionId = nodeData.Value<string>("id_condition"),
                    args = nodeData.Value<string>("condition_args"),
                    operation = nodeData.Value<string>("operation"),
                    conditionParam = nodeData.Value<int>("condition_param"),
                    offerPriority = nodeData.Value<int>("offer_priority"),
                    offerFrequency = nodeData.Value<int>("offer_frequency"),
                };

                nodesData.Add(node);
            }

            ZNodeSettingsHolder nodesHolder = ConvertNodesDataToSettings(nodesData);

            return nodesHolder;
        }

        /// <summary>
        /// Merges rows by node id, then trigger id, then offer id. Rows (n1,t1,o1,c1),
        /// (n1,t1,o1,c2) and (n1,t2,o2,c3) give node n1, whose trigger t1 holds offer o1 with
        /// conditions c1 and c2, and whose trigger t2 holds offer o2 with condition c3.
        /// </summary>
        private ZNodeSettingsHolder ConvertNodesDataToSettings(List<NodeData> nodeDataList)
        {
            ZNodeSettingsHolder holder = new ZNodeSettingsHolder();
            foreach (NodeData data in nodeDataList)
            {
                // Dictionary lookups need a non-null key, so each row must carry "id_node".
                if (!holder.nodes.ContainsKey(data.nodeId))
                {
                    // add new node if doesn't exist
                    ZNodeSettings node = BuildNodeSetting(data);
                    holder.nodes.Add(node.nodeId, node);
                }
                else
                {
                    // updates existen node with new trigggers and offers
                    ZNodeSettings node = holder.nodes[data.nodeId];
                    // UpdateNodeSetting changes the node in place and returns it, so this
                    // assignment stores the same object again.
                    holder.nodes[data.nodeId] = UpdateNodeSetting(node, data);
                }
            }

            return holder;
        }

        /// <summary>
        /// Creates the node from its first row: one trigger holding one offer with one condition.
        /// </summary>
        private ZNodeSettings BuildNodeSetting(NodeData nodeData)
        {
            ZNodeSettings nodeSettings = new ZNodeSettings();
            nodeSettings.nodeId = nodeData.nodeId;
            nodeSettings.triggersDict = new Dictionary<string, List<ZNodeSettings.ZOfferInfo>>();

            // add first triger and offer
            List<ZNodeSettings.ZOfferInfo> offersSettingList = new List<ZNodeSettings.ZOfferInfo>();
            offersSettingList.Add(BuildOfferInfo(nodeData));

            nodeSettings.triggersDict.Add(nodeData.triggerId, offersSettingList);

            return nodeSettings;
        }

        /// <summary>
        /// For a known node, a new trigger gets a fresh list holding the row's offer. A known
        /// trigger either gains a new offer or, if the offer id is already listed, gains only the
        /// row's condition.
        /// </summary>
        private ZNodeSettings UpdateNodeSetting(ZNodeSettings nodeSettings, NodeData nodeData)
        {
            // adds new trigger if it doesn't exist, and continue
            if (!nodeSettings.triggersDict.ContainsKey(nodeData.triggerId))
            {
                List<ZNodeSettings.ZOfferInfo> offersSettingList = new List<ZNodeSettings.ZOfferInfo>();
                offersSettingList.Add(BuildOfferInfo(nodeData));
                nodeSettings.triggersDict.Add(nodeData.triggerId, offersSettingList);
            }
            else
            {
                // adds or updates offer with new conditions
                List<ZNodeSettings.ZOfferInfo> nodeOfferList = nodeSettings.triggersDict[nodeData.triggerId];
                ZNodeSettings.ZOfferInfo nodeOffer = nodeOfferList.Find((a) => { return a.offerId == nodeData.offerId; });
                if (nodeOffer == null)
                {
                    // offer doesn't exist, add new
                    nodeOfferList.Add(BuildOfferInfo(nodeData));
                }
                else
                {
                    //add new condition for existen offer
                    ZOfferConditionSettings conditionSettings = BuildConditionSettings(nodeData);
                    // The existing offer keeps the priority and frequency from its first row, so
                    // this row's offer_priority and offer_frequency are not used. A repeated row
                    // adds the same condition again.
                    nodeOffer.conditions.Add(conditionSettings);
                }
            }

            return nodeSettings;
        }

        /// <summary>
        /// Every offer starts with exactly one condition, taken from the row that created it.
        /// </summary>
        private ZNodeSettings.ZOfferInfo BuildOfferInfo(NodeData nodeData)
        {
            ZOfferConditionSettings conditionSettings = BuildConditionSettings(nodeData);

            return new ZNodeSettings.ZOfferInfo()
            {
                offerId = nodeData.offerId,
                priority = nodeData.offerPriority,
                frequency = nodeData.offerFrequency,
                conditions = new List<ZOfferConditionSettings>() {conditionSettings},
            };
        }

        private ZOfferConditionSettings BuildConditionSettings(NodeData nodeData)
        {
            return new ZOfferConditionSettings()
            {
                id = nodeData.conditionId,
                args = nodeData.args,
                operation = nodeData.operation,
                param = nodeData.conditionParam,
            };
        }

        /// <summary>
        /// One row of a node description as read from the JSON, before rows are merged into
        /// ZNodeSettings.
        /// </summary>
        private struct NodeData
        {
            public string nodeId;
            public string triggerId;
            public string offerId;
            public string conditionId;
            public string args;
            public string operation;
            public int conditionParam;
            public int offerPriority;
            public int offerFrequency;
        }
    }
}
