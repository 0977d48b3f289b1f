/*
 * Applies experience gains to the profile and turns threshold crossings into level-ups. The level
 * table is read once at construction. For each positive gain, the handler finds the next level's
 * entry and adds the xp. If the threshold is met, it raises the level by one, carries the surplus
 * over and publishes a reward command for that level. With no next level, xp is pinned to the
 * current level's entry. Every change is collected as events and published together at the end.
 */
using System.Collections.Generic;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.Common.Settings.Profile;
using FenriNo.Profile.Commands;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Profile.Core.Provider;
using FenriNo.Profile.Core.Systems;
using FenriNo.Profile.Events;
using FenriNo.Settings.Store;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.Profile.Systems
{
	public class ZProfileSystemProgress : ZProfileSystemBase<ZProfileData>, ZICommandHandler<ZProfileCmdXpAdd>
	{
        /// <summary>
        /// Level table: each entry's value is a level number, and its xp is the amount needed to
        /// reach that level from the one below.
        /// </summary>
        private ZProgressSettings _progressSettings;

        public ZProfileSystemProgress(ZIProfileDataProvider<ZProfileData> provider, ZProfileData profileData, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher, ZIMessageDispatcher<ZICommandHandler<ZICommand>, ZICommand> commandDispatcher) : 
            base(provider, profileData, eventDispatcher, commandDispatcher)
        {
            _progressSettings = ZSettingsManager.instance.GetSettings<ZProgressSettings>(ZSettingsKey.For<ZProgressSettings>());
        }

        protected override void DoAttach()
        {
            _commandDispatcher.RegisterHandler<ZProfileCmdXpAdd>(this);
        }

        protected override void DoDetach()
        {
            _commandDispatcher.UnRegisterHandler<ZProfileCmdXpAdd>(this);
        }

        public void Handle(ZProfileCmdXpAdd message)
        {
            // Zero and negative amounts are ignored entirely: no xp change and no events, not even
            // the top-level clamp below.
            if (message.value > 0)
            {
                List<ZProfileEvent> newEvents = new List<ZProfileEvent>();

                // A null result means the profile is already at the top of the table. In that case
                // the gain is not added and only the clamp block below runs.
                var currentLevelData = _progressSettings.levels.Find(x => x.value == _profileData.progress.level + 1);
                if (currentLevelData != null)
                {
                    int oldXp = _profileData.progress.xp;

                    _profileData.progress.xp += message.value;

                    if (_profileData.progress.xp >= currentLevelData.xp)
                    {
                        // At most one level is gained per command, and the surplus stays as xp
                        // even if it exceeds the next threshold. Example: level 3 with 80 xp,
                        // threshold 100 and a gain of 50 gives level 4 with 30 xp.
                        int xpDelta = _profileData.progress.xp - currentLevelData.xp;

                        int oldLevel = _profileData.progress.level;
                        _profileData.progress.level += 1;

                        var levelUpEvent = new ZProfileEventLevelChanged
                        {
                            newValue = _profileData.progress.level,
                            oldValue = oldLevel,
                            keys = currentLevelData.keys,
                            gems = currentLevelData.gems,
                        };
                        newEvents.Add(levelUpEvent);

                        _profileData.progress.xp = xpDelta;

                        // The jump is described as fill, empty and refill. In the example above
                        // that is +20 at level 3, -100 at level 3 and +30 at level 4. These sum to
                        // the net change from 80 to 30, and level - 1 here is the old level.
                        var xpEvent = new ZProfileEventXpChanged
                        {
                            delta = currentLevelData.xp - oldXp,
                            currentLevel = _profileData.progress.level - 1,
                            initiator = message.source,
                            context = message.context,
                        };
                        newEvents.Add(xpEvent);
                        xpEvent = new ZProfileEventXpChanged
                        {
                            delta = -currentLevelData.xp,
                            currentLevel = _profileData.progress.level - 1,
                            initiator = message.source,
                            context = message.context,
                        };
                        newEvents.Add(xpEvent);
                        xpEvent = new ZProfileEventXpChanged
                        {
                            delta = xpDelta,
                            currentLevel = _profileData.progress.level,
                            initiator = message.source,
                            context = message.context,
                        };
                        newEvents.Add(xpEvent);

                        // The reward command for the reached level is tagged "level_up" and
                        // carries the level number in its context. It is published before the
                        // batched events.
                        ZProfileCmdRewardEnroll enrollRewardCmd = new ZProfileCmdRewardEnroll
                        {
                            rewards = new ZRewardBaseSettings[]
                            {
                                new ZRewardGemSettings()
                                {
                                    value = currentLevelData.gems,
                                },
                                new ZRewardKeySettings()
                                {
                                    count = currentLevelData.keys,
                                },
                            },
                            source = "level_up",
                            context = new Dictionary<string, object>()
                            {
                                {"level", currentLevelData.value },
                            }
                        };

                        PublishCommands(enrollRewardCmd);

                    }
                    else
                    {
                        // Below the threshold, a single event reports the raw gain at the
                        // unchanged level.
                        var xpEvent = new ZProfileEventXpChanged
                        {
                            delta = message.value,
                            currentLevel = _profileData.progress.level,
                            initiator = message.source,
                            context = message.context,
                        };
                        newEvents.Add(xpEvent);
                    }
                }

                // The entry is looked up again because a level-up may have just reached the last
                // level in the table.
                currentLevelData = _progressSettings.levels.Find(x => x.value == _profileData.progress.level + 1);
                if (currentLevelData == null)
                {
                    int oldXp = _profileData.progress.xp;

                    // At the top level, xp is clamped to the current level's own entry xp. An
                    // event is emitted even when the resulting delta is zero.
                    var currentLevelSettings = _progressSettings.levels.Find(x => x.value == _profileData.progress.level);

                    _profileData.progress.xp = currentLevelSettings.xp;

                    // Positive when experience was raised up to the cap, negative when it was
                    // cut down to it.
                    int xpDelta = _profileData.progress.xp - oldXp;

                    var xpEvent = new ZProfileEventXpChanged
                    {
                        delta = xpDelta,
                        currentLevel = _profileData.progress.level,
                        initiator = message.source,
                        context = message.context,
                    };
                    newEvents.Add(xpEvent);
                }

                // Events go out in the order they were added, so listeners see the level change
                // before the xp steps.
                PublishEvents(newEvents);
            }
        }
    }
}
