/*
 * Holds the settings shapes for offer nodes and node maps. A node groups offers by trigger id,
 * each offer with a priority, a frequency and a list of conditions, and a holder keys nodes by
 * node id. ZNodesMapSettings lists sequences of node ids, and ZNodesMapInfo records a profile's
 * current position in them; both clone deeply, copying each id string.
 */
using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
    // Node contains triggers witch contains offers with appropriate conditions
    // Example of node:
    // {
    // 	"node_id": "hero_shop_daily_1",
    // 	"triggers_dict": {
    // 		"high_score": [
    // 			{
    // 				"offer_id": "hero_shop_1",
    // 				"conditions": [
    // 					{
    // 						"id": "level",
    // 						"args": [
    // 							"3"
    // 						],
    // 						"operation": "more_or_equal",
    // 						"param": "1000"
    // 					},
    // 					{
    // 						"id": "level",
    // 						"args": [
    // 							"4"
    // 						],
    // 						"operation": "lowwer",
    // 						"param": "2000"
    // 					}
    // 				],
    // 				"priority": 1,
    // 				"frequency": 2
    // 			}, 
    // 			{
    // 				"offer_id": "hero_shop_2",
    // 				"conditions": [
    // 					{
    // 						"id": "resource_heroes",
    // 						"args": [
    // 							"fruits"
    // 						],
    // 						"operation": "more_or_equal",
    // 						"param": "100"
    // 					}
    // 				],
    // 				"priority": 0,
    // 				"frequency": 5
    // 			}
    // 		],
    // 
    // 		"level_reached": [
    // 			{
    // 				"offer_id": "some_offer",
    // 				"conditions": [
    // 					{
    // 						"id": "id",
    // 						"args": [],
    // 						"operation": "==",
    // 						"param": "3"
    // 					}
    // 				],
    // 				"priority": 2,
    // 				"frequency": 1
    // 			}
    // 		]
    // 	}
    // }
    [Serializable]
    public class ZNodeSettings
    {
        /// <summary>
        /// Priority and frequency come from the first node row that named this offer under its
        /// trigger; later rows for the same offer only add conditions.
        /// </summary>
        [Serializable]
        public class ZOfferInfo
        {
            public string offerId;
            public List<ZOfferConditionSettings> conditions;
            public int priority;
            public int frequency;

            public ZOfferInfo()
            {

            }
        }

        public string nodeId;
        /// <summary>
        /// The key is the trigger id; several offers can share one trigger.
        /// </summary>
        public Dictionary<string, List<ZOfferInfo>> triggersDict;

        public ZNodeSettings()
        {

        }
    }

    [Serializable]
    public class ZNodeSettingsHolder
    {
         // key - node_id
        public Dictionary<string, ZNodeSettings> nodes;

        public ZNodeSettingsHolder()
        {
            // Created empty so the convertor can add nodes without checking for null.
            nodes = new Dictionary<string, ZNodeSettings>();
        }
    }

    // main info about requared nodes sequances
    [Serializable]
    public class ZNodesMapSettings : ICloneable
    {
        [Serializable]
        public class ZNodesSequance : ICloneable
        {
            public List<string> nodesSequance;

            public ZNodesSequance()
            {
                nodesSequance = new List<string>();
            }

            public object Clone()
            {
                ZNodesSequance clone = new ZNodesSequance();
                // Expects nodesSequance to be non-null; null or empty ids are copied as
                // string.Empty.
                foreach (string nodeId in nodesSequance)
                {
                    clone.nodesSequance.Add(string.IsNullOrEmpty(nodeId) ? string.Empty : string.Copy(nodeId));
                }

                return clone;
            }
        }

        /// <summary>
        /// Each entry is one ordered sequence of node ids, in the order the "items" array listed
        /// them.
        /// </summary>
        public List<ZNodesSequance> nodesMap;

        public ZNodesMapSettings()
        {
            nodesMap = new List<ZNodesSequance>();
        }

        public object Clone()
        {
            ZNodesMapSettings clone = new ZNodesMapSettings();
            foreach (ZNodesSequance sequance in nodesMap)
            {
                // A null sequence is copied as a null entry, so positions in the copy stay aligned
                // with the source list.
                clone.nodesMap.Add((sequance != null) ? sequance.Clone() as ZNodesSequance : null);
            }

            return clone;
        }
    }

    [Serializable]
    public class ZNodesMapInfo : ICloneable
    {
        public ZNodesMapSettings.ZNodesSequance currentNodeSequance;
        /// <summary>
        /// Both indexes start at -1 before any sequence or node has been picked.
        /// </summary>
        public int currentSequanceIndex = -1;
        public int currentNodeIndex = -1;

        public string currentNodeId;

        public object Clone()
        {
            // A null or empty current node id becomes string.Empty on the copy; the current
            // sequence gets its own copy.
            return new ZNodesMapInfo()
            {
                currentNodeId = string.IsNullOrEmpty(currentNodeId) ? string.Empty : string.Copy(currentNodeId),
                currentNodeIndex = this.currentNodeIndex,
                currentSequanceIndex = this.currentSequanceIndex,
                currentNodeSequance = (currentNodeSequance != null) ? currentNodeSequance.Clone() as ZNodesMapSettings.ZNodesSequance : null,
            };
        }
    }
}
