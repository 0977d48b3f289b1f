/*
 * Server-side handler that turns a reward enroll command into per-reward profile commands. DoSetup
 * maps each supported reward settings type to a method and registers with the command dispatcher,
 * and DoCleanup undoes both. Handle looks up each reward by its exact runtime type and calls the
 * matching method, which publishes the commands that grant gold, gems, chests and so on. It then
 * publishes one enrolled event for the whole batch.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Reward;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.AppLogic.Ritual.Common.Reward;
using FenriNo.AppLogic.Progress.Common.Reward;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.AppLogic.Shield.Common.Reward;
using FenriNo.AppLogic.Upgrade.Common.Reward;
using FenriNo.Profile.Commands;
using FenriNo.Skeleton.Commands;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Reward.Server.Profile
{
	public class ZProfileSystemReward : ZProfileSystemT<ZProfileData>, ZICommandHandler<ZProfileCmdRewardEnroll>, ZIMessageHandler<ZProfileCmdRewardEnroll>
	{
		/// <summary>
		/// Keyed by exact runtime type, so a subclass of a listed settings type finds no entry.
		/// Each action receives the reward plus the source and context from the command.
		/// </summary>
		private Dictionary<Type, Action<ZRewardBaseSettings, string, Dictionary<string, string>>> _enrollMethods;

		protected override void DoSetup()
		{
			_enrollMethods = new Dictionary<Type, Action<ZRewardBaseSettings, string, Dictionary<string, string>>>
			{
				{
					typeof(ZRewardGoldSettings),
					OnRewardGoldEnroll
				},
				{
					typeof(ZRewardGemSettings),
					OnRewardGemEnroll
				},
				{
					typeof(ZRewardKeySettings),
					OnRewardKeyEnroll
				},
				{
					typeof(ZRewardChipSettings),
					OnRewardChipEnroll
				},
				{
					typeof(ZRewardDefenceMapSettings),
					OnRewardDefenceMapEnroll
				},
				{
					typeof(ZRewardChestSettings),
					OnRewardChestEnroll
				},
				{
					typeof(ZRewardPowerUpSettings),
					OnRewardPowerUpEnroll
				},
				{
					typeof(ZRewardShieldSettings),
					OnRewardShieldEnroll
				},
				{
					typeof(ZRewardXpSettings),
					OnRewardXpEnroll
				},
				{
					typeof(ZRewardOrbSettings),
					OnRewardOrbEnroll
				},
				{
					typeof(ZRewardStarSettings),
					OnRewardStarEnroll
				}
			};
			// With no dispatcher, the table is still built but the system receives no enroll
			// commands.
			if (_commandDispatcher != null)
			{
				_commandDispatcher.RegisterHandler<ZProfileCmdRewardEnroll>(this);
			}
		}

		protected override void DoCleanup()
		{
			// Once the table is cleared, a later Handle call enrolls nothing but still publishes
			// the enrolled event.
			_enrollMethods.Clear();
			if (_commandDispatcher != null)
			{
				_commandDispatcher.UnRegisterHandler<ZProfileCmdRewardEnroll>(this);
			}
		}

		public void Handle(ZProfileCmdRewardEnroll message)
		{
			List<ZProfileEvent> list = new List<ZProfileEvent>();
			ZRewardBaseSettings[] rewards = message.rewards;
			foreach (ZRewardBaseSettings zRewardBaseSettings in rewards)
			{
				// Null entries and types with no table entry are skipped silently. Neither changes
				// the single event published at the end.
				if (zRewardBaseSettings == null)
				{
					continue;
				}
				Type type = zRewardBaseSettings.GetType();
				if (_enrollMethods.ContainsKey(type))
				{
					_enrollMethods[type](zRewardBaseSettings, message.source, message.context);
				}
			}
			// The enrolled event is sent once per command, after every sub-command has been
			// published, whether or not any reward matched. It is the same event type the client
			// enroll job waits for.
			list.Add(new ZProfileEventRewardEnrolled());
			PublishEvents(list);
		}

		private void OnRewardGoldEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			// Each handler re-casts with as and does nothing on a mismatch. That can only happen
			// if the table maps a type to the wrong method.
			ZRewardGoldSettings zRewardGoldSettings = reward as ZRewardGoldSettings;
			if (zRewardGoldSettings != null)
			{
				PublishCommands(new ZProfileCmdTryEarnGold
				{
					value = zRewardGoldSettings.value,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardGemEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardGemSettings zRewardGemSettings = reward as ZRewardGemSettings;
			if (zRewardGemSettings != null)
			{
				PublishCommands(new ZProfileCmdTryEarnGems
				{
					value = zRewardGemSettings.value,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardKeyEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardKeySettings zRewardKeySettings = reward as ZRewardKeySettings;
			if (zRewardKeySettings != null)
			{
				// Key rewards carry a count, which is passed on as the command's value.
				PublishCommands(new ZProfileCmdTryEarnKeys
				{
					value = zRewardKeySettings.count,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardChipEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardChipSettings zRewardChipSettings = reward as ZRewardChipSettings;
			if (zRewardChipSettings != null)
			{
				// The chip command targets the upgradable object named by the reward's
				// upgradeChip, so upgradeChip must be set.
				PublishCommands(new ZProfileCmdTryEarnChips
				{
					count = zRewardChipSettings.count,
					upgradableObjectKey = zRewardChipSettings.upgradeChip.upgradableObjectKey,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardDefenceMapEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardDefenceMapSettings zRewardDefenceMapSettings = reward as ZRewardDefenceMapSettings;
			if (zRewardDefenceMapSettings != null)
			{
				List<ZDefenceMapBaseSettings> list = new List<ZDefenceMapBaseSettings>();
				// Builds one sealed map per unit of count, each with a fresh GUID id and the
				// reward's rarity. A count of 3 gives three maps in one add command, and a count
				// of 0 or less gives an empty list.
				for (int i = 0; i < zRewardDefenceMapSettings.count; i++)
				{
					list.Add(new ZDefenceMapSealedSettings
					{
						id = Guid.NewGuid().ToString(),
						rarity = zRewardDefenceMapSettings.rarity
					});
				}
				PublishCommands(new ZProfileCmdDefenceMapAdd
				{
					maps = list,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardChestEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardChestSettings zRewardChestSettings = reward as ZRewardChestSettings;
			if (zRewardChestSettings != null)
			{
				List<ZProfileCmd> list = new List<ZProfileCmd>();
				// Each chest becomes its own open command, and all of them are published together.
				// A count of 2 with type gold yields two ZProfileCmdChestOpen commands with
				// chestType gold.
				for (int i = 0; i < zRewardChestSettings.count; i++)
				{
					list.Add(new ZProfileCmdChestOpen
					{
						chestType = zRewardChestSettings.type
					});
				}
				PublishCommands(list);
			}
		}

		private void OnRewardPowerUpEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardPowerUpSettings zRewardPowerUpSettings = reward as ZRewardPowerUpSettings;
			if (zRewardPowerUpSettings != null)
			{
				// Power-ups keep their type and count as separate fields rather than a single
				// value.
				PublishCommands(new ZProfileCmdTryEarnPowerUp
				{
					powerUpType = zRewardPowerUpSettings.type,
					count = zRewardPowerUpSettings.count,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardShieldEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardShieldSettings zRewardShieldSettings = reward as ZRewardShieldSettings;
			if (zRewardShieldSettings != null)
			{
				// The shield reward's value is sent unchanged in a ZProfileCmdShieldIncreaseTime.
				PublishCommands(new ZProfileCmdShieldIncreaseTime
				{
					value = zRewardShieldSettings.value,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardXpEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardXpSettings zRewardXpSettings = reward as ZRewardXpSettings;
			if (zRewardXpSettings != null)
			{
				PublishCommands(new ZProfileCmdXpAdd
				{
					value = zRewardXpSettings.value,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardOrbEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardOrbSettings zRewardOrbSettings = reward as ZRewardOrbSettings;
			if (zRewardOrbSettings != null)
			{
				// The booster is added on top of the base value, so a value of 10 with a booster
				// of 5 earns 15 orbs.
				PublishCommands(new ZProfileCmdTryEarnOrb
				{
					value = zRewardOrbSettings.value + zRewardOrbSettings.booster,
					source = source,
					context = context
				});
			}
		}

		private void OnRewardStarEnroll(ZRewardBaseSettings reward, string source, Dictionary<string, string> context)
		{
			ZRewardStarSettings zRewardStarSettings = reward as ZRewardStarSettings;
			if (zRewardStarSettings != null)
			{
				// Only the star count is copied into this command.
				PublishCommands(new ZProfileCmdChestStarsAdd
				{
					count = zRewardStarSettings.count
				});
			}
		}
	}
}
