/*
 * Handles XP-add commands on the server side by updating the profile's level and XP and publishing
 * matching events. DoSetup and DoCleanup register and unregister the handler with the command
 * dispatcher when one exists. DoBegin caches the progress settings, so it must run before any
 * command is handled. One command raises the level by at most one step and carries leftover XP
 * over. When the profile ends at max level, XP is pinned to that level's threshold. A level-up
 * also publishes a reward-enroll command carrying the new level's gems and keys.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Messaging;
using FenriNo.Common.Settings.Profile;
using FenriNo.Profile.Commands;
using FenriNo.Profile.Events;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;

namespace FenriNo.AppLogic.Progress.Server.Profile
{
    public class ZProfileSystemProgress : ZProfileSystemT<ZProfileData>,
        ZICommandHandler<ZProfileCmdXpAdd>, ZIMessageHandler<ZProfileCmdXpAdd>
    {
        private ZProgressSettings _progressSettings;

        protected override void DoSetup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.RegisterHandler((ZIMessageHandler<ZProfileCmdXpAdd>) this);
            }
        }

        protected override void DoCleanup()
        {
            if (_commandDispatcher != null)
            {
                _commandDispatcher.UnRegisterHandler((ZIMessageHandler<ZProfileCmdXpAdd>) this);
            }
        }

        protected override void DoBegin()
        {
            _progressSettings = ZSettingsManager.instance.GetSettings<ZProgressSettings>();
        }

        public void Handle(ZProfileCmdXpAdd message)
        {
            // Zero or negative amounts are ignored and publish no events.
            if (message.value <= 0)
            {
                return;
            }
            var events = new List<ZProfileEvent>();
            // The next level's entry holds both the XP threshold and the rewards. Null means the
            // profile is already at max level, so only the clamp below runs.
            var level = _progressSettings.levels.Find(x => x.value == _dataProvider.data.progress.level + 1);
            if (level != null)
            {
                var oldXp = _dataProvider.data.progress.xp;
                _dataProvider.data.progress.xp += message.value;
                // Only one level is gained here, even if the overflow also exceeds the following
                // threshold.
                if (_dataProvider.data.progress.xp >= level.xp)
                {
                    var overflow = _dataProvider.data.progress.xp - level.xp;
                    var oldLvl = _dataProvider.data.progress.level;
                    _dataProvider.data.progress.level++;
                    var levelChanged = new ZProfileEventLevelChanged()
                    {
                        newValue = _dataProvider.data.progress.level,
                        oldValue = oldLvl,
                        keys = level.keys,
                        gems = level.gems
                    };
                    events.Add(levelChanged);

                    _dataProvider.data.progress.xp = overflow;
                    // Three XP events let a client that sums deltas fill the bar, empty it, then
                    // add the overflow. For example, at 80 of 100 XP, adding 50 gives +20 at the
                    // old level, then -100 at the old level, then +30 at the new level, leaving
                    // 30.
                    var xpEvent = new ZProfileEventXpChanged
                    {
                        delta = level.xp - oldXp,
                        currentLevel = _dataProvider.data.progress.level - 1,
                        initiator = message.source,
                        context = message.context
                    };
                    events.Add(xpEvent);
                    xpEvent = new ZProfileEventXpChanged
                    {
                        delta = -level.xp,
                        currentLevel = _dataProvider.data.progress.level - 1,
                        initiator = message.source,
                        context = message.context
                    };
                    events.Add(xpEvent);
                    xpEvent = new ZProfileEventXpChanged
                    {
                        delta = overflow,
                        currentLevel = _dataProvider.data.progress.level,
                        initiator = message.source,
                        context = message.context
                    };
                    events.Add(xpEvent);

                    // The reward uses the entry of the level just reached and tags the context
                    // with that level's number.
                    PublishCommands(new ZProfileCmdRewardEnroll()
                    {
                        rewards = new ZRewardBaseSettings[]
                        {
                            new ZRewardGemSettings
                            {
                                value = level.gems
                            },
                            new ZRewardKeySettings
                            {
                                count = level.keys
                            }
                        },
                        source = "level_up",
                        context = new Dictionary<string, string>
                        {
                            {
                                "level", level.value.ToString()
                            }
                        }
                    });
                }
                else
                {
                    var xpEvent = new ZProfileEventXpChanged
                    {
                        delta = message.value,
                        currentLevel = _dataProvider.data.progress.level,
                        initiator = message.source,
                        context = message.context
                    };
                    events.Add(xpEvent);
                }
            }

            // This check is repeated after any level-up. If no level follows, XP is set to the
            // current level's threshold and an event carries the difference, which can be negative
            // or zero. For example, if a level-up into the final level leaves 30 XP and that
            // level's entry holds 200, XP becomes 200 and the delta is +170.
            level = _progressSettings.levels.Find(x => x.value == _dataProvider.data.progress.level + 1);
            if (level == null)
            {
                var oldXp = _dataProvider.data.progress.xp;
                var maxLevel = _progressSettings.levels.Find(x => x.value == _dataProvider.data.progress.level);
                _dataProvider.data.progress.xp = maxLevel.xp;

                var delta = _dataProvider.data.progress.xp - oldXp;
                var xpEvent = new ZProfileEventXpChanged
                {
                    delta = delta,
                    currentLevel = _dataProvider.data.progress.level,
                    initiator = message.source,
                    context = message.context
                };
                events.Add(xpEvent);
            }

            // All events go out together, only after the profile data is fully updated.
            PublishEvents(events);
        }
    }
}
