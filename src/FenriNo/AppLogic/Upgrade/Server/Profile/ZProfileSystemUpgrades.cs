/*
 * Runs timed upgrades on the player profile. A start command checks the group, gold and chips,
 * records the upgrade with its start time, and publishes a started or failed event. A try-complete
 * command charges a gem price that shrinks as time passes. DoBegin and the update command finish
 * every upgrade whose duration has passed. Finishing an upgrade removes it from the profile,
 * stores the new grade for its target key, sends a grade command for that target and asks to spend
 * its chips.
 */
using System.Collections.Generic;
using System;
using FenriNo.AppLogic.Consumables.Common;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Dungeon.Common;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.AppLogic.Dungeon.Common.Profile;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Upgrade.Server.Profile {
	public class ZProfileSystemUpgrades : ZProfileSystemT<ZProfileData>
		, ZICommandHandler<ZProfileCmdUpgradeStart>
		, ZICommandHandler<ZProfileCmdUpgradeTryComplete>
		, ZICommandHandler<ZProfileCmdUpgradesUpdate> {

		private ZUpgradeTableSettings _upgradesSettings;
		/// <summary>
		/// Keyed by the upgrade's targetObjectKey. The five monster keys share
		/// ApplyUpgradeRoomObject. Keys missing here still get their grade stored, but no grade
		/// command is sent.
		/// </summary>
		private Dictionary<string, Action<ZUpgradeSettings>> _applyMethods;
		/// <summary>
		/// Turns a room-object key into the full type name sent in the room grade command. It must
		/// list every key that _applyMethods sends to ApplyUpgradeRoomObject, or the lookup there
		/// throws.
		/// </summary>
		private static Dictionary<string, string> _keyToTypeAccordance = new Dictionary<string, string> {
			{"slime", typeof(FenriNo.Settings.Dungeon.ZMonsterSlimeSettings).FullName},
			{"ork", typeof(FenriNo.Settings.Dungeon.ZMonsterOrkSettings).FullName},
			{"vader", typeof(FenriNo.Settings.Dungeon.ZMonsterVaderSettings).FullName},
			{"poison_slime", typeof(FenriNo.Settings.Dungeon.ZMonsterPoisonSlimeSettings).FullName},
			{"octopus", typeof(FenriNo.Settings.Dungeon.ZMonsterOctopusSettings).FullName},
		};

		public ZProfileSystemUpgrades() {
			_applyMethods = new Dictionary<string, Action<ZUpgradeSettings>>() {
				{"slime", ApplyUpgradeRoomObject},
				{"ork", ApplyUpgradeRoomObject},
				{"vader", ApplyUpgradeRoomObject},
				{"poison_slime", ApplyUpgradeRoomObject},
				{"octopus", ApplyUpgradeRoomObject},
				{"steal_bonus", ApplyUpgradeOrbBooster},
				{"steal_chance", ApplyUpgradeBaseOrbProbability},
				{"orb_generator", ApplyUpgradeOrbsGenerator},
				{"gold_mine", ApplyUpgradeGoldGenerator},
				{"hero_health",ApplyUpgradeHeroHealth}
			};
		}

		protected override void DoSetup() {
			// Handlers are registered only when a dispatcher exists; DoCleanup keeps the same
			// check.
			if(_commandDispatcher != null) {
				_commandDispatcher.RegisterHandler<ZProfileCmdUpgradeStart>(this);
				_commandDispatcher.RegisterHandler<ZProfileCmdUpgradeTryComplete>(this);
				_commandDispatcher.RegisterHandler<ZProfileCmdUpgradesUpdate>(this);
			}
		}

		protected override void DoCleanup() {
			if(_commandDispatcher != null) {
				_commandDispatcher.UnRegisterHandler<ZProfileCmdUpgradeStart>(this);
				_commandDispatcher.UnRegisterHandler<ZProfileCmdUpgradeTryComplete>(this);
				_commandDispatcher.UnRegisterHandler<ZProfileCmdUpgradesUpdate>(this);
			}
		}

		protected override void DoBegin() {
			// The Handle methods and CompleteUpgrade read _upgradesSettings, so they depend on
			// DoBegin having set it first. Any upgrade that ran out while the profile was not
			// loaded is finished right away.
			_upgradesSettings = ZSettingsManager.instance.GetSettings<ZUpgradeTableSettings>();
			UpdateUpgrades();
		}

		public void Handle(ZProfileCmdUpgradeStart message) {
			var events = new List<ZProfileEvent>();
			// Only one unfinished upgrade is allowed per group. An upgrade with zero duration is
			// never stored, so it never blocks its group.
			var upgradeInfo = _dataProvider.data.upgrades.items.Find(x => x.group == message.group);
			if(upgradeInfo != null) {
				events.Add(new ZProfileEventUpgradeStartFailed {
					upgradeId = message.upgradeId,
					reason = $"User has uncompleted {upgradeInfo.group} upgrade {upgradeInfo.id}"
				});
			} else {
				var upgradeSettings = _upgradesSettings.GetUpgrade(message.upgradeId);
				if(upgradeSettings != null) {
					if(upgradeSettings.goldToStart <= _dataProvider.data.consumables.gold) {
						// A target with no chips entry counts as 0 chips, so an upgrade needing 0
						// chips passes. The chips are not spent here but in CompleteUpgrade.
						if((_dataProvider.data.consumables.chips.ContainsKey(upgradeSettings.targetObjectKey) ? _dataProvider.data.consumables.chips[upgradeSettings.targetObjectKey] : 0) >= upgradeSettings.chipsCount) {
							// Gold is only requested through a command; the balance check above is
							// the condition this handler itself applies.
							PublishCommands(new ZProfileCmdTrySpendGold {value = upgradeSettings.goldToStart, destination = "upgrade", context = new Dictionary<string, string>() { { "upgrade", upgradeSettings.id } }});
							var startTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
							upgradeInfo = new ZProfileDataUpgradeInfo {
								id = message.upgradeId,
								startTime = startTime,
								group = message.group
							};
							// A zero duration finishes at once. Listeners get the started event
							// first, then the completed event, and the upgrade never joins the
							// stored list.
							if(upgradeSettings.duration.Ticks == 0) {
								events.Add(new ZProfileEventUpgradeStarted {
									upgradeId = message.upgradeId,
									gemsToComplete = upgradeSettings.gemsToComplete,
									duration = upgradeSettings.duration,
									group = message.group,
									startTime = startTime,
									grade = upgradeSettings.grade,
									upgradableObjectKey = upgradeSettings.targetObjectKey
								});
								events.AddRange(CompleteUpgrade(upgradeInfo));
							} else {
								// Stored so that UpdateUpgrades and the try-complete handler can
								// find it later by id.
								_dataProvider.data.upgrades.items.Add(upgradeInfo);
								events.Add(new ZProfileEventUpgradeStarted {
									upgradeId = message.upgradeId,
									gemsToComplete = upgradeSettings.gemsToComplete,
									duration = upgradeSettings.duration,
									group = message.group,
									startTime = startTime,
									grade = upgradeSettings.grade,
									upgradableObjectKey = upgradeSettings.targetObjectKey
								});
							}
						} else {
							events.Add(new ZProfileEventUpgradeStartFailed {
								upgradeId = message.upgradeId,
								reason = ZProfileEventUpgradeStartFailed.failReasonChips
							});
						}
					} else {
						events.Add(new ZProfileEventUpgradeStartFailed {
							upgradeId = message.upgradeId,
							reason = ZProfileEventUpgradeStartFailed.failReasonGold
						});
					}
				} else {
					events.Add(new ZProfileEventUpgradeStartFailed {
						upgradeId = message.upgradeId,
						reason = ZProfileEventUpgradeStartFailed.failReasonUpgradeNotFound
					});
				}
			}
			// Every outcome is published as one batch at the end, whichever branch ran.
			PublishEvents(events);
		}

		public void Handle(ZProfileCmdUpgradeTryComplete message) {
			var upgradeInfo = _dataProvider.data.upgrades.items.Find(x => x.id == message.upgradeId);
			if(upgradeInfo != null) {
				// Example: duration 60 min and 15 min passed give progress 0.25. With
				// gemsToComplete 20, the price is ceil(0.75 × 20) = 15. At 59 min the price is
				// ceil(0.333) = 1. An overdue upgrade is capped at progress 1 and costs 0 gems. A
				// configured price of 0 or less always costs 0.
				var progressTime = ZNewGlob<ZTimeManager>.instance.nowUtc - upgradeInfo.startTime;
				var upgradeSettings = _upgradesSettings.GetUpgrade(upgradeInfo.id);
				var progress = Math.Min((float) progressTime.Ticks / upgradeSettings.duration.Ticks, 1);
				var gemsToComplete = upgradeSettings.gemsToComplete <= 0 ? 0 : (int) Math.Ceiling((1f - progress) * upgradeSettings.gemsToComplete);
				// Checked against the current gem balance. The gems themselves are requested with
				// the spend command below, before the upgrade is completed.
				if(_dataProvider.data.consumables.gems >= gemsToComplete) {
					PublishCommands(new ZProfileCmdTrySpendGems {value = gemsToComplete, destination = "speed_up_upgrade", context = new Dictionary<string, string>() { { "upgrade", upgradeInfo.id } }});
					PublishEvents(CompleteUpgrade(upgradeInfo));
				} else {
					PublishEvents(new ZProfileEventUpgradeCompleteFailed {error = $"The profile doesn't have enough gems", upgradeId = upgradeInfo.id});
				}
			} else {
				// These error texts reach the client job as its _error, which marks the answer as
				// failed.
				PublishEvents(new ZProfileEventUpgradeCompleteFailed {error = $"The profile doesn't have upgrade {message.upgradeId}", upgradeId = message.upgradeId});
			}
		}

		public void Handle(ZProfileCmdUpgradesUpdate message) {
			UpdateUpgrades();
		}

		/// <summary>
		/// Does not publish its completed event but returns it, so each caller can batch it with
		/// its own events. Grade and apply commands, as well as the chip spend, are published right
		/// away.
		/// </summary>
		private ZProfileEvent[] CompleteUpgrade(ZProfileDataUpgradeInfo upgradeInfo) {
			var upgradesSettings = _upgradesSettings.GetUpgrade(upgradeInfo.id);
			var upgradeTarget = upgradesSettings.targetObjectKey;

			// Removes every stored entry with this id. For a zero-duration start this removes
			// nothing.
			_dataProvider.data.upgrades.items.RemoveAll(x => x.id == upgradeInfo.id);
			// Overwrites the grade stored for the target key, whatever it was before.
			_dataProvider.data.upgrades.grades[upgradeTarget] = upgradesSettings.grade;

			if(_applyMethods.ContainsKey(upgradeTarget)) {
				_applyMethods[upgradeTarget](upgradesSettings);
			}

			PublishCommands(new ZProfileCmdTrySpendChips {upgradableObjectKey = upgradesSettings.targetObjectKey, value = upgradesSettings.chipsCount, destination = "upgrade"});
			return new ZProfileEvent[] {
				new ZProfileEventUpgradeCompleted {
					upgradeId = upgradeInfo.id,
					group = upgradeInfo.group,
					grade = upgradesSettings.grade,
					upgradableObjectKey = upgradeTarget
				},
			};
		}


		private void UpdateUpgrades() {
			var curTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
			var events = new List<ZProfileEvent>();
			// Iterates over a copy because CompleteUpgrade removes items from the live list during
			// the loop.
			var items = _dataProvider.data.upgrades.items.ToArray();
			for(int i = 0; i < items.Length; i++) {
				var upgradeInfo = items[i];
				var upgradeSettings = _upgradesSettings.GetUpgrade(upgradeInfo.id);
				var upgradeTime = curTime - upgradeInfo.startTime;
				// Example: duration 10 min with 4 min elapsed gives progress 0.4. This sends an
				// updated event with leftTime 6 min. At 10 min or later the upgrade is completed.
				var progress = Math.Min((float) upgradeTime.Ticks / upgradeSettings.duration.Ticks, 1);
				if(progress >= 1) {
					events.AddRange(CompleteUpgrade(upgradeInfo));
				} else {
					var upgradeUpdatedEvent = new ZProfileEventUpgradeUpdated {
						upgradeId = upgradeInfo.id,
						startTime = upgradeInfo.startTime,
						duration = upgradeSettings.duration,
						gemsToComplete = upgradeSettings.gemsToComplete,
						leftTime = upgradeSettings.duration - upgradeTime
					};
					events.Add(upgradeUpdatedEvent);
				}
			}

			PublishEvents(events);
		}

		private void ApplyUpgradeRoomObject(ZUpgradeSettings upgradeSettings) {
			var cmdRoomSetLevel = new ZProfileCmdGradeRoomObjectSet {
				grade = upgradeSettings.grade,
				objectType = _keyToTypeAccordance[upgradeSettings.targetObjectKey]
			};

			PublishCommands(cmdRoomSetLevel);
		}

		/// <summary>
		/// This method and the ones below each publish one grade command carrying only the new
		/// grade, for targets that need no object type.
		/// </summary>
		private void ApplyUpgradeHeroHealth(ZUpgradeSettings upgradeSettings) {
			var cmdRoomSetLevel = new ZProfileCmdGradeHeroHealthSet {
				grade = upgradeSettings.grade
			};

			PublishCommands(cmdRoomSetLevel);
		}

		private void ApplyUpgradeOrbsGenerator(ZUpgradeSettings upgradeSettings) {
			var cmdSetLevel = new ZProfileCmdGradeOrbsGeneratorSet {
				grade = upgradeSettings.grade
			};

			PublishCommands(cmdSetLevel);
		}

		private void ApplyUpgradeBaseOrbProbability(ZUpgradeSettings upgradeSettings) {
			var cmdSetLevel = new ZProfileCmdGradeBaseOrbProbabilitySet {
				grade = upgradeSettings.grade
			};

			PublishCommands(cmdSetLevel);
		}

		private void ApplyUpgradeOrbBooster(ZUpgradeSettings upgradeSettings) {
			var cmdSetLevel = new ZProfileCmdGradeOrbBoosterSet {
				grade = upgradeSettings.grade
			};

			PublishCommands(cmdSetLevel);
		}

		private void ApplyUpgradeGoldGenerator(ZUpgradeSettings upgradeSettings) {
			var cmdSetLevel = new ZProfileCmdGradeGoldGeneratorSet {
				grade = upgradeSettings.grade
			};

			PublishCommands(cmdSetLevel);
		}
	}
}
