/*
 * Runs a player profile's offers. For each mapped offer type it moves a position through a
 * configured map of node sequences, matches fired triggers to the current node's offers, and
 * stores start times, decisions, fire counts and node end times in the profile's offer section.
 * Commands for triggers, decisions and info refreshes work only after activation, which happens at
 * begin if the tutorial is not in progress, or when the tutorial-completed event arrives. On
 * begin, UpdateProfile cancels an unanswered one-time offer, expires timed offers and places or
 * validates each map position. Every node move goes through TryUpdateNodesMapInfo, which clears
 * the current offer, rebuilds the trigger list and publishes fresh offer info.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

using JalriNor.Skeleton;

using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Offer.Common.Logic;
using FenriNo.AppLogic.Offer.Common.Settings;
using FenriNo.AppLogic.Offer.Common.Profile;
using FenriNo.AppLogic.Tutorial.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;

using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Offer.Server.Profile
{
    /// <summary>
    /// Keeps only the condition checker and a pending expiry in fields. All other offer state is
    /// read from and written to the profile's offer section.
    /// </summary>
    public class ZProfileSystemOffer : ZProfileSystemT<ZProfileData>,
        ZICommandHandler<ZProfileCmdOfferTriggerFire>,
        ZICommandHandler <ZProfileCmdOfferGotDecision>,
        ZICommandHandler<ZProfileCmdUpdateOffersInfo>,
        ZIEventHandler<ZProfileEventTutorialCompleted>
    {
        string _tag = "offer_profile";
        /// <summary>
        /// Fixed offer id that a SingleTimeLimited decision may carry. The settings reported for
        /// that type always come from this id, whatever id is stored as current.
        /// </summary>
        string _offerSingleTimeLimitedId = "limited_post_offer";

        /// <summary>
        /// Null until Activate and again after DeActivate. The trigger command that reaches it is
        /// registered only between the two.
        /// </summary>
        ZOfferConditionChecker _conditioinChecker;

        /// <summary>
        /// Expiry moment handed from UpdateOffers to UpdateNodeEndTime across a node move.
        /// DateTime.MinValue means no expiry is pending.
        /// </summary>
        DateTime _expiredDateTime = DateTime.MinValue;

        ZProfileDataOffer profileOffer => _dataProvider.data.offer;

        //sysmem
        protected override void DoSetup()
        {
            // The tutorial-completed handler stays registered from setup to cleanup, so activation
            // can still happen after begin found the tutorial in progress.
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RegisterHandler<ZProfileEventTutorialCompleted>(this);
            }
        }

        protected override void DoCleanup()
        {
            if (_eventDispatcher != null)
            {
                _eventDispatcher.UnRegisterHandler<ZProfileEventTutorialCompleted>(this);
            }
        }


        //start/stop
        protected override void DoBegin()
        {
            // While the tutorial is in progress the profile is still updated, but no offer command
            // is accepted.
            if (_dataProvider.data.tutorial.status != ZProfileDataTutorial.Status.InProgress)
            {
                Activate();
            }
            UpdateProfile();
        }

        protected override void DoEnd()
        {
            // Ending withdraws the three commands and drops the checker; the tutorial handler
            // remains until cleanup.
            DeActivate();
        }

        //signals handling
        public void Handle(ZProfileCmdOfferTriggerFire message)
        {
            CheckOffersOnTrigger(message.triggerId);
        }

        public void Handle(ZProfileCmdOfferGotDecision message)
        {
            // A decision for an offer that is not the current one of its type is dropped. A node
            // move resets the current offer to null, so a repeated decision cannot grant rewards
            // or advance the map twice.
            if (!IsCurrentOffer(message.offerType, message.offerId))
            {
                return;
            }

            HandleOfferDecision(message.offerType, message.offerId, message.isAccepted);
        }

        public void Handle(ZProfileCmdUpdateOffersInfo message)
        {
            // Republishes offer info without changing any state.
            PublishUpdatedOfferInfo();
        }

        public void Handle(ZProfileEventTutorialCompleted message)
        {
            Activate();
        }


        //systems handling
        void Activate()
        {
            // The checker is given the whole profile data and GetNowDateTime as its time source.
            _conditioinChecker = new ZOfferConditionChecker(_dataProvider.data, GetNowDateTime);

            if (_commandDispatcher != null)
            {
                // The same three commands are removed again in DeActivate.
                _commandDispatcher.RegisterHandler<ZProfileCmdOfferTriggerFire>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdOfferGotDecision>(this);
                _commandDispatcher.RegisterHandler<ZProfileCmdUpdateOffersInfo>(this);
            }
        }

        void DeActivate()
        {
            _conditioinChecker = null;

            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdOfferTriggerFire>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdOfferGotDecision>(this);
                _commandDispatcher.UnRegisterHandler<ZProfileCmdUpdateOffersInfo>(this);
            }
        }



        //implementation
        void PublishUpdatedOfferInfo()
        {
            // Carries the trigger ids per type and the settings of each active offer; see
            // GetCurrentOffersDict for which entries can be null.
            var offerEvent = new ZProfileEventOffersUpdated
            {
                activeTriggersId = profileOffer.activeTriggersId,
                currentActiveOffers = GetCurrentOffersDict()
            };

            var activeTriggersEvent = new ZProfileEventOfferActiveTriggersUpdated();

            // Flattens every type's trigger list into one list in dictionary order, keeping
            // duplicates. For example, OneTime [a, b] and TimeLimited [b] give [a, b, b].
            var activeTriggers = new List<string>();
            foreach (var item in profileOffer.activeTriggersId)
            {
                activeTriggers.AddRange(item.Value);
            }
            activeTriggersEvent.triggers = activeTriggers;

            PublishEvents(offerEvent, activeTriggersEvent);
        }

        private bool IsCurrentOffer(ZOfferType offerType, string offerId)
        {
            string currentOffer;
            // Returns false when there is no id, no current-offer table, no entry for the type, or
            // no active offer of that type.
            if (offerId == null || profileOffer.currentActiveOffers == null
                || !profileOffer.currentActiveOffers.TryGetValue(offerType, out currentOffer) || currentOffer == null)
            {
                return false;
            }

            // A SingleTimeLimited decision matches either the fixed id or the stored id. For
            // example, stored "x" accepts both "x" and the fixed id.
            if (offerType == ZOfferType.SingleTimeLimited)
            {
                return offerId == _offerSingleTimeLimitedId || offerId == currentOffer;
            }

            return offerId == currentOffer;
        }

        Dictionary<ZOfferType, ZOfferSettings> GetCurrentOffersDict()
        {
            var dict = new Dictionary<ZOfferType, ZOfferSettings>();
            // The OneTime and TimeLimited entries are always present. They hold null when no offer
            // of that type is active or its id is not in the settings.
            dict.Add(ZOfferType.TimeLimited, GetCurrentOfferSettings(ZOfferType.TimeLimited));
            dict.Add(ZOfferType.OneTime, GetCurrentOfferSettings(ZOfferType.OneTime));

            // The indexer needs the SingleTimeLimited key that UpdateProfile seeds. The entry is
            // added only while such an offer is active, and its settings come from the fixed id in
            // the TimeLimited list.
            if (profileOffer.currentActiveOffers[ZOfferType.SingleTimeLimited] != null)
            {
                dict.Add(ZOfferType.SingleTimeLimited, GetOfferSettings(ZOfferType.TimeLimited, _offerSingleTimeLimitedId));
            }

            return dict;
        }

        void HandleOfferDecision(ZOfferType offerType, string offerId, bool isAccepted)
        {
            // The decision time is saved first, for accepts and declines alike.
            SaveDecisionTime(offerId);

            // Emptying the type's triggers keeps further fires from matching until a node move
            // installs the next node's triggers.
            if (profileOffer.activeTriggersId.ContainsKey(offerType))
            {
                profileOffer.activeTriggersId[offerType].Clear();
            }

            // Accepting enrolls the offer's rewards, announces them and advances to the next node
            // of the same sequence.
            if (isAccepted)
            {
                var offerSettings = GetOfferSettings(offerType, offerId);
                ConsumeOfferRewards(offerSettings.rewards);

                var newEvent = new ZProfileEventOfferRewardsConsumed
                {
                    offerType = offerType,
                    offerid = offerId,
                    rewards = offerSettings.rewards
                };
                PublishEvents(newEvent);

                GoNextNode(offerType);
            }
            else
            {
                // Declining skips the rest of the current sequence and starts the next one. This
                // includes an unanswered OneTime offer cancelled at begin. For SingleTimeLimited,
                // both paths only clear the current offer.
                GoNextNode(offerType, true);
            }
        }

        void SaveDecisionTime(string offerId)
        {
            var now = GetNowDateTime();
            // Overwrites any earlier value, so only the latest decision time per offer id is kept.
            if (profileOffer.offerDecisionTime.ContainsKey(offerId))
            {
                profileOffer.offerDecisionTime[offerId] = now;
            }
            else
            {
                profileOffer.offerDecisionTime.Add(offerId, now);
            }
        }

        void ConsumeOfferRewards(List<ZRewardBaseSettings> rewardsList)
        {
            // Rewards go out as an enroll command tagged with the source "offer"; nothing here
            // applies them directly.
            PublishCommands(new ZProfileCmdRewardEnroll
            {
                rewards = rewardsList.ToArray(),
                source = "offer"
            });
        }

        void UpdateProfile()
        {
            // Seeds all three types with no active offer, so the dictionary indexers used
            // elsewhere find their keys.
            if (profileOffer.currentActiveOffers == null)
            {
                profileOffer.currentActiveOffers = new Dictionary<ZOfferType, string>
                {
                    {ZOfferType.OneTime, null},
                    {ZOfferType.TimeLimited, null},
                    {ZOfferType.SingleTimeLimited, null}
                };
            }

            // A OneTime offer still current from before is treated as declined, which moves its
            // map to the next sequence. TimeLimited offers are left to expire by time instead.
            CancelMissedCurrentOffer(ZOfferType.OneTime);

            // OneTime is processed before TimeLimited. SingleTimeLimited has no node map and is
            // skipped.
            var typesOrder = new List<ZOfferType>
            {
                ZOfferType.OneTime,
                ZOfferType.TimeLimited
            };

            foreach (var offerType in typesOrder)
            {
                // Expiry is checked before the map check, so an expired offer's end moment reaches
                // UpdateNodeEndTime through _expiredDateTime.
                UpdateOffers(offerType);

                CheckNodesMap(offerType);

                TryLogCurrentOffer(offerType);
            }

            // Logins are counted only once the tutorial is no longer in progress.
            if (_dataProvider.data.tutorial.status != ZProfileDataTutorial.Status.InProgress)
            {
                profileOffer.loginsCount++;
            }
        }

        void CancelMissedCurrentOffer(ZOfferType offerType)
        {
            if (profileOffer.currentActiveOffers.ContainsKey(offerType))
            {
                var currentOffer = profileOffer.currentActiveOffers[offerType];
                if (currentOffer != null)
                {
                    HandleOfferDecision(offerType, currentOffer, false);
                }
            }
        }

        void TryLogCurrentOffer(ZOfferType offerType)
        {
            if (profileOffer.currentActiveOffers.ContainsKey(offerType))
            {
                var currentOffer = profileOffer.currentActiveOffers[offerType];
                if (currentOffer != null)
                {

                }
            }
        }

        void CheckOffersOnTrigger(string triggerId)
        {
            var activatedOffers = new List<string>();
            var triggerTime = GetNowDateTime();

            // A type is checked only when the fired trigger is in its list and it has no current
            // offer. Clearing a list inside the loop changes that list, not the dictionary, so the
            // enumeration stays valid.
            foreach (var item in profileOffer.activeTriggersId)
            {
                if (item.Value.Contains(triggerId) && profileOffer.currentActiveOffers[item.Key] == null)
                {
                    // Adds an empty string when no offer passed, so the list has one entry per
                    // checked type.
                    activatedOffers.Add(CheckOffersTypeGroup(item.Key, triggerId));
                }
            }

            // The handled event carries the time read before any checks plus the chosen ids. Full
            // offer info is published after it.
            var newEvent = new ZProfileEventOfferTriggerFireHandled();
            newEvent.activatedTime = triggerTime;
            newEvent.activatedOffers = activatedOffers;
            PublishEvents(newEvent);

            PublishUpdatedOfferInfo();
        }

        string CheckOffersTypeGroup(ZOfferType offerType, string triggerId)
        {
            string offerId = string.Empty;

            var node = GetCurrentNodeSettings(offerType);
            // The trigger key exists because the active trigger list is built from this node's
            // keys. Conditions filter the offers first, then the frequency counter filters them
            // again.
            List<ZNodeSettings.ZOfferInfo> offerInfoList = _conditioinChecker.CheckOffers(offerType, node.triggersDict[triggerId]);
            // Counting runs on every offer that passed the conditions, so counters also advance
            // for offers that later lose on priority.
            offerInfoList = CheckFrequency(offerInfoList);

            if (offerInfoList.Count > 0)
            {
                // The highest priority wins, and OrderByDescending is stable. With priorities 2,
                // 5, 5, the first offer with 5 is chosen.
                offerInfoList = offerInfoList.OrderByDescending(a => a.priority).ToList();
                offerId = offerInfoList[0].offerId;
                    
                ProcessSuitableOffer(offerType, offerId);
            }
            else
            {
                // When nothing qualifies, no offer starts but the info is still republished.
                PublishUpdatedOfferInfo();
            }

            return offerId;
        }

        List<ZNodeSettings.ZOfferInfo> CheckFrequency(List<ZNodeSettings.ZOfferInfo> inputList)
        {
            var result = new List<ZNodeSettings.ZOfferInfo>();

            foreach (var item in inputList)
            {
                if (ProcessOfferFiresCounter(item.offerId, item.frequency))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        void ProcessSuitableOffer(ZOfferType offerType, string offerId)
        {
            var now = GetNowDateTime();

            // Making the offer current blocks further trigger checks for this type and lets its
            // decision pass IsCurrentOffer.
            profileOffer.currentActiveOffers[offerType] = offerId;

            // The start time is reset on every start; CheckOfferExpired measures the duration from
            // it.
            if (profileOffer.offerStartedTime.ContainsKey(offerId))
            {
                profileOffer.offerStartedTime[offerId] = now;
            }
            else
            {
                profileOffer.offerStartedTime.Add(offerId, now);
            }

            // The event is given the profile's start-time and trigger dictionaries themselves, not
            // copies.
            var newEvent = new ZProfileEventOfferFoundSuitable
            {
                offerSettings = GetOfferSettings(offerType, offerId),
                offersStartedTime = profileOffer.offerStartedTime,
                activeTriggersId = profileOffer.activeTriggersId,
                currentActiveOffers = GetCurrentOffersDict()
            };

            PublishEvents(newEvent);

            // After publishing, the type is left without triggers until the next node move.
            profileOffer.activeTriggersId[offerType].Clear();
        }

        /// <summary>
        /// Returns whether this fire counts. An unseen offer always passes and stores 0. After
        /// that, each fire adds one and passes when the count reaches the frequency, then resets to
        /// 0. With frequency 3 the fires go: pass, 1, 2, pass. With frequency 1 every fire passes.
        /// With 0 or less, only the very first fire passes.
        /// </summary>
        bool ProcessOfferFiresCounter(string offerId, int offerFrequancy)
        {
            var result = false;

            //read offer fires
            var offerFires = 0;
            if (profileOffer.offerFiredTimes.ContainsKey(offerId))
            {
                if (offerFrequancy > 0)
                {
                    offerFires = profileOffer.offerFiredTimes[offerId];
                    offerFires++;

                    if (offerFires >= offerFrequancy)
                    {
                        result = true;
                        offerFires = 0;
                    }
                }
            }
            else
            {
                result = true;
            }
            //write offer fires
            {
                // The count is written on every path, which is also what marks a first-seen offer
                // as seen.
                profileOffer.offerFiredTimes[offerId] = offerFires;
            }

            return result;
        }

        //nodes
        void CheckNodesMap(ZOfferType offerType)
        {
            // A type seen for the first time gets a new map placed at sequence 0, node 0. An
            // existing map is checked against the current settings.
            if (!profileOffer.nodeMapsInfo.ContainsKey(offerType))
            {
                AddNodesMapInfo(offerType);
            }
            else
            {
                ValidateMapsIndexes(offerType);
            }
        }

        void AddNodesMapInfo(ZOfferType offerType)
        {
            var mapInfo = new ZNodesMapInfo();
            profileOffer.nodeMapsInfo.Add(offerType, mapInfo);

            TryUpdateNodesMapInfo(offerType, 0, 0);
        }

        void ValidateMapsIndexes(ZOfferType offerType)
        {
            var currentNodesMapInfo = profileOffer.nodeMapsInfo[offerType];
            var nodesMapSettings = GetNodesMapSettings(offerType);

            // If the settings now hold fewer sequences than the saved index, the map restarts at
            // 0, 0. For example, saved index 3 with 2 sequences restarts it.
            if (currentNodesMapInfo.currentSequanceIndex >= nodesMapSettings.nodesMap.Count)
            {
                RestartNodesMap(offerType);
                return;
            }

            // A node index past the end of its sequence moves the map on to the next sequence.
            if (currentNodesMapInfo.currentNodeIndex >= nodesMapSettings.nodesMap[currentNodesMapInfo.currentSequanceIndex].nodesSequance.Count)
            {
                GoNextNode(offerType, true);
                return;
            }
        }

        void UpdateOffers(ZOfferType offerType)
        {
            var currentOfferSettings = GetCurrentOfferSettings(offerType);
            if(currentOfferSettings != null)
            {
                // The result is kept in the field so the node move it causes records the expiry
                // moment as the node's end time.
                _expiredDateTime = CheckOfferExpired(currentOfferSettings);
                if (_expiredDateTime != DateTime.MinValue)
                {
                    GoNextNode(offerType);
                }
            }
        }

        DateTime CheckOfferExpired(ZOfferSettings currentOfferSettings)
        {
            var result = DateTime.MinValue;

            // A duration of zero or less never expires. Otherwise, the start time recorded by
            // ProcessSuitableOffer must exist. The offer expires once more than duration minutes
            // have passed, and the moment returned is start plus duration. For example, a start at
            // 10:00 with 60 minutes, checked at 11:30, returns 11:00.
            if (currentOfferSettings.duration > 0)
            {
                var offerStartTime = profileOffer.offerStartedTime[currentOfferSettings.id];
                var timePassed = GetNowDateTime().Subtract(offerStartTime);
                if (timePassed.TotalMinutes > currentOfferSettings.duration)
                {
                    result = offerStartTime.AddMinutes(currentOfferSettings.duration);
                }
            }

            return result;
        }

        List<string> GetActiveTriggers(ZOfferType offerType)
        {
            // The keys are copied into a new list, so clearing it later leaves the node settings
            // untouched.
            return new List<string>(GetCurrentNodeSettings(offerType).triggersDict.Keys);
        }

        ZOfferSettings GetCurrentOfferSettings(ZOfferType offerType)
        {
            // A null current id gives null settings.
            return GetOfferSettings(offerType, profileOffer.currentActiveOffers[offerType]);
        }

        ZNodeSettings GetCurrentNodeSettings(ZOfferType offerType)
        {
            var mapInfo = profileOffer.nodeMapsInfo[offerType];
            return GetNodeSettings(offerType, mapInfo.currentNodeId);
        }

        void GoNextSequance(ZOfferType offerType)
        {
            var mapInfo = profileOffer.nodeMapsInfo[offerType];

            // This is the last sequence index, not the count. With 3 sequences it is 2, and at
            // index 2 the map wraps to sequence 0.
            var mapSequancesCount = GetNodesMapSettings(offerType).nodesMap.Count - 1;
            if (mapInfo.currentSequanceIndex != mapSequancesCount)
            {
                TryUpdateNodesMapInfo(offerType, mapInfo.currentSequanceIndex + 1, 0);
            }
            else
            {
                mapInfo.currentSequanceIndex = 0;
                TryUpdateNodesMapInfo(offerType, 0, 0);
            }
        }

        void GoNextNode(ZOfferType offerType, bool forseChangeSequance = false)
        {
            // SingleTimeLimited has no node map, so ending it only clears the current offer and
            // republishes info.
            if (offerType != ZOfferType.SingleTimeLimited)
            {
                var mapInfo = profileOffer.nodeMapsInfo[offerType];

                if (forseChangeSequance)
                {
                    GoNextSequance(offerType);
                }
                else
                {
                    // Counts nodes in the sequence cached on the map info, not in a fresh settings
                    // read. With 3 nodes, index 1 moves to node 2, and index 2 moves to the next
                    // sequence.
                    var actualSequanceIndex = mapInfo.currentNodeSequance.nodesSequance.Count - 1;
                    if (mapInfo.currentNodeIndex != actualSequanceIndex)
                    {
                        TryUpdateNodesMapInfo(offerType, mapInfo.currentSequanceIndex, mapInfo.currentNodeIndex + 1);
                    }
                    else
                    {
                        GoNextSequance(offerType);
                    }
                }
            }
            else
            {
                profileOffer.currentActiveOffers[offerType] = null;
                PublishUpdatedOfferInfo();
            }
        }

        void RestartNodesMap(ZOfferType offerType)
        {
            TryUpdateNodesMapInfo(offerType, 0, 0);
        }

        /// <summary>
        /// Moves a type's map to the requested position and refreshes everything derived from it.
        /// The builder collects a text of the change.
        /// </summary>
        void TryUpdateNodesMapInfo(ZOfferType offerType, int newSequanceIndex, int newNodeIndex)
        {
            var builder = new StringBuilder();
            var nodesMapSettings = GetNodesMapSettings(offerType);
            var nodesMapInfo = profileOffer.nodeMapsInfo[offerType];

            int nodesMapSequanceIndex = 0;
            int nodesMapSequanceNodeIndex = 0;

            builder.AppendFormat("Try updating map info, offers type [{0}]\n", offerType);

            // An out-of-range sequence index falls back to 0 instead of failing.
            if (newSequanceIndex < nodesMapSettings.nodesMap.Count)
            {
                if (nodesMapInfo.currentSequanceIndex != newSequanceIndex)
                {
                    nodesMapSequanceIndex = newSequanceIndex;
                    builder.AppendFormat("sequance index changed [{0}] -> [{1}]\n", nodesMapInfo.currentSequanceIndex, nodesMapSequanceIndex);
                }
                else
                {
                    nodesMapSequanceIndex = nodesMapInfo.currentSequanceIndex;
                    builder.AppendFormat("\nsequance index NOT changed [{0}]\n", nodesMapSequanceIndex);
                }
            }
            else
            {
                nodesMapSequanceIndex = 0;
                builder.AppendFormat("\t FAIL, out of bound, sequances count [{0}]\n", nodesMapSettings.nodesMap.Count);
            }

            // The node index is checked against the sequence chosen above and falls back to 0. For
            // example, node 4 in a 3-node sequence gives node 0.
            if (newNodeIndex < nodesMapSettings.nodesMap[nodesMapSequanceIndex].nodesSequance.Count)
            {
                if (nodesMapInfo.currentNodeIndex != newNodeIndex)
                {
                    nodesMapSequanceNodeIndex = newNodeIndex;
                    builder.AppendFormat("node index changed [{0}] -> [{1}]\n", nodesMapInfo.currentNodeIndex, nodesMapSequanceNodeIndex);
                }
                else
                {
                    nodesMapSequanceNodeIndex = nodesMapInfo.currentNodeIndex;
                    builder.AppendFormat("\tnode index NOT changed [{0}]\n", nodesMapSequanceNodeIndex);
                }
            }
            else
            {
                nodesMapSequanceNodeIndex = 0;
                builder.AppendFormat("\t FAIL, out of bound, nodes count [{0}]\n", nodesMapSettings.nodesMap.Count);
            }

            var nodesMapSequanceNodeId = nodesMapSettings.nodesMap[nodesMapSequanceIndex].nodesSequance[nodesMapSequanceNodeIndex];
            builder.AppendFormat("current node id changed [{0}] -> [{1}]\n", nodesMapInfo.currentNodeId, nodesMapSequanceNodeId);


            // Indices, node id and sequence settings are written together. GoNextNode later counts
            // nodes in the stored sequence.
            nodesMapInfo.currentSequanceIndex = nodesMapSequanceIndex;
            nodesMapInfo.currentNodeIndex = nodesMapSequanceNodeIndex;
            nodesMapInfo.currentNodeId = nodesMapSequanceNodeId;
            nodesMapInfo.currentNodeSequance = nodesMapSettings.nodesMap[nodesMapSequanceIndex];

            // Runs after the new position is set and consumes any pending expiry.
            UpdateNodeEndTime(offerType);

            // Writing the map info back keeps the dictionary entry current even if the type is a
            // value type copied out of it.
            profileOffer.nodeMapsInfo[offerType] = nodesMapInfo;
            // Every node move ends the type's current offer and installs the new node's triggers
            // before info is published.
            profileOffer.currentActiveOffers[offerType] = null;
            UpdateTriggersList(offerType);

            PublishUpdatedOfferInfo();
        }

        void UpdateNodeEndTime(ZOfferType offerType)
        {
            // A pending expiry becomes the node's end time and is then reset, so it applies to one
            // move only.
            if (_expiredDateTime != DateTime.MinValue)
            {
                if (profileOffer.lastNodeEndTime.ContainsKey(offerType))
                {
                    profileOffer.lastNodeEndTime[offerType] = _expiredDateTime;
                }
                else
                {
                    profileOffer.lastNodeEndTime.Add(offerType, _expiredDateTime);
                }
                _expiredDateTime = DateTime.MinValue;
            }
            else
            {
                // Without an expiry, an existing entry takes the current time. A type's first
                // entry stores DateTime.MinValue, as when a new map is placed on its first node.
                if (profileOffer.lastNodeEndTime.ContainsKey(offerType))
                {
                    profileOffer.lastNodeEndTime[offerType] = GetNowDateTime();
                }
                else
                {
                    profileOffer.lastNodeEndTime.Add(offerType, DateTime.MinValue);
                }
            }
        }

        void UpdateTriggersList(ZOfferType offerType)
        {
            profileOffer.activeTriggersId[offerType] = GetActiveTriggers(offerType);
        }

        ZOfferSettings GetOfferSettings(ZOfferType offerType, string offerId)
        {
            // SingleTimeLimited offers are looked up in the TimeLimited settings.
            if (offerType == ZOfferType.SingleTimeLimited)
            {
                offerType = ZOfferType.TimeLimited;
            }

            var offerSettings = ZSettingsManager.instance.GetSettings<ZOfferSettingsHolder>(offerType);

            ZOfferSettings result = null;
            // A null id gives null, and so does an id not in the list, since List.Find returns the
            // default.
            if (offerId != null)
            {
                result = offerSettings.items.Find(x => x.id == offerId);
            }

            return result;
        }

        ZNodesMapSettings GetNodesMapSettings(ZOfferType offerType)
        {
            return ZSettingsManager.instance.GetSettings<ZNodesMapSettings>(offerType);
        }

        ZNodeSettings GetNodeSettings(ZOfferType offerType, string nodeId)
        {
            var nodesSettingsHolder = ZSettingsManager.instance.GetSettings<ZNodeSettingsHolder>(offerType);
            // An unknown node id throws, as the dictionary indexer does.
            var result = nodesSettingsHolder.nodes[nodeId];
            return result;
        }

        DateTime GetNowDateTime()
        {
            // All offer times use UTC from the global time manager, including the clock given to
            // the condition checker.
            return ZNewGlob<JalriNor.Global.ZTimeManager>.instance.nowUtc;
        }



        //debug logging section
        void LogDebugInfo()
        {
            // Walks the map, node and offer settings of both mapped types.
            LogNodesMap(GetNodesMapSettings(ZOfferType.OneTime));
            LogNodesMap(GetNodesMapSettings(ZOfferType.TimeLimited));

            LogNodesDescription(GetNodesSettings(ZOfferType.OneTime));
            LogNodesDescription(GetNodesSettings(ZOfferType.TimeLimited));

            LogOffers(GetOffersSettings(ZOfferType.OneTime));
            LogOffers(GetOffersSettings(ZOfferType.TimeLimited));
        }

        void LogNodesDescription(Dictionary<string, ZNodeSettings> nodeDict)
        {
            foreach (var nodeItem in nodeDict)
            {
                foreach (var triggerItem in nodeItem.Value.triggersDict)
                {
                    foreach (var offerInfo in triggerItem.Value)
                    {
                        foreach (var condition in offerInfo.conditions)
                        {
                        }
                    }
                }
            } 
        }

        void LogNodesMap(ZNodesMapSettings nodesMapSettings)
        {
            for (int i = 0; i < nodesMapSettings.nodesMap.Count; i++)
            {
                var sequanceItem = nodesMapSettings.nodesMap[i];

                foreach (var item in sequanceItem.nodesSequance)
                {
                }
            }
        }

        /// <summary>
        /// Builds one text block per offer with its id, price, discount and duration, plus the type
        /// names of its non-null rewards.
        /// </summary>
        void LogOffers(List<ZOfferSettings> offers)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var offerItem in offers)
            {
                builder.AppendFormat(
                    "\noffer_id [{0}]\n" +
                    "\tprice [{1}]\n" +
                    "\tdiscount [{2}]\n" +
                    "\tduration [{3}]",
                    offerItem.id,
                    offerItem.priceOffer,
                    offerItem.discount,
                    offerItem.duration
                    );

                builder.Append("\n\trewards\n");
                foreach (var rewardItem in offerItem.rewards)
                {
                    if (rewardItem != null)
                    {
                        builder.AppendFormat("\t\t[{0}]\n", rewardItem.GetType().FullName);
                    }
                }
            }
        }

       Dictionary<string, ZNodeSettings> GetNodesSettings(ZOfferType offerType)
        {
            return ZSettingsManager.instance
                .GetSettings<ZNodeSettingsHolder>(offerType).nodes;
        }

        List<ZOfferSettings> GetOffersSettings(ZOfferType offerType)
        {
            // Unlike GetOfferSettings, this reads the untyped holder and filters items by each
            // offer's own type field.
            return ZSettingsManager.instance
                .GetSettings<ZOfferSettingsHolder>()
                .items.FindAll(x => x.type == offerType);
        }
    }
}
