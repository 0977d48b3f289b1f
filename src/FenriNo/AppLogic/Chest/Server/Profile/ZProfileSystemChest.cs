/*
 * Runs the server-side chest part of a player profile. Stars build up toward a new chest, which
 * goes into an empty slot, unlocks over time (optionally shortened), and is then opened for
 * rewards. DoSetup registers the command handlers and DoCleanup removes them. DoBegin loads reward
 * settings, creates the slots if none exist, and completes any unlock whose time has already run
 * out. All handlers share the profile's chest section (slots, stars, nextChestType, chestCounter),
 * report changes through PublishEvents, and hand reward granting to another system through
 * PublishCommands.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Common.Logic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Chest.Common.Settings;
using FenriNo.AppLogic.Chest.Common.Settings.Ext;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Reward.Common.Profile;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Time.Common.Profile;
using FenriNo.Skeleton.Commands;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Chest.Server.Profile
{
	public class ZProfileSystemChest :
		ZProfileSystemT<ZProfileData>, 
		ZICommandHandler<ZProfileCmdChestOpen>, 
		ZICommandHandler<ZProfileCmdChestStarsAdd>, 
		ZICommandHandler<ZProfileCmdChestStarsSet>, 
		ZICommandHandler<ZProfileCmdChestAdd>, 
		ZICommandHandler<ZProfileCmdChestUnlockingStart>, 
		ZICommandHandler<ZProfileCmdChestUnlockingTimeReduce>, 
		ZICommandHandler<ZProfileCmdChestUnlockingUpdate>
	{
		protected override void DoSetup()
		{
			if (this._commandDispatcher != null)
			{
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestOpen>(this);
			}
			RegisterGenerationHandlers();
			RegisterUnlockingHandlers();
		}

		protected override void DoCleanup()
		{
			this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestOpen>(this);
			UnRegisterGenerationHandlers();
			UnRegisterUnlockingHandlers();
		}

		protected override void DoBegin()
		{
			_chestRewardsTableSettings = ZSettingsManager.instance.GetSettings<ZChestRewardsTableSettings>();
			// Slots must exist before CheckUnlockingProgress walks them; on a fresh profile every
			// slot is Empty, so nothing completes there.
			TryInitSlots();
			CheckUnlockingProgress();
		}


		ZChestsTableSettings _chestsTableSettings;

		public ZChestsTableSettings chestsTableSettings
		{
			// Fetched once on first access and cached for the life of this instance.
			get { return _chestsTableSettings ??= ZSettingsManager.instance.GetSettings<ZChestsTableSettings>(); }
		}

		ZChestRewardsTableSettings _chestRewardsTableSettings;

		public ZChestRewardsTableSettings chestRewardsTableSettings
		{
			get { return _chestRewardsTableSettings ??= ZSettingsManager.instance.GetSettings<ZChestRewardsTableSettings>(); }
		}

		/// <summary>
		/// A slotIndex of -1 opens a chest of message.chestType with no slot involved. Otherwise
		/// the slot's own chestType is used and message.chestType is ignored. A slot that is not
		/// Unlocked produces no rewards and no event.
		/// </summary>
		public void Handle(ZProfileCmdChestOpen message)
		{
			List<ZProfileDataChestSlot> chests = this._dataProvider.data.chest.slots;

			bool needOpening = false;
			string chestType = message.chestType;
			
			if (message.slotIndex == -1)
			{
				needOpening = true;
			}
			else
			{
				needOpening = chests[message.slotIndex].state == ZProfileDataChestSlot.State.Unlocked;
				chestType = chests[message.slotIndex].chestType;
			}

			if (needOpening)
			{
				var rewards = chestsTableSettings.chests[chestType].GenerateRewards(chestRewardsTableSettings);

				if (message.slotIndex != -1)
				{
					// The slot returns to Empty only after rewards are generated from its type, so
					// HasFreeSlots counts it again for the next chest.
					ZProfileDataChestSlot chestSlot = this._dataProvider.data.chest.slots[message.slotIndex];
					chestSlot.chestType = "";
					chestSlot.state = ZProfileDataChestSlot.State.Empty;
				}

				// Rewards are not applied here; they are forwarded as an enroll command tagged
				// with the chest type.
				PublishCommands(new ZProfileCmd[]
				{
					new ZProfileCmdRewardEnroll()
					{
						rewards = rewards,
						source = "chest",
						context = new Dictionary<string, string>()
						{
							{"chest", chestType},
						}
					}
				});

				PublishEvents(new ZProfileEvent[]
				{
					new ZProfileEventChestRewardsConsumed()
					{
						// Stays -1 for slotless opens, so listeners can tell those apart from slot
						// opens.
						slotIndex = message.slotIndex,
						chestType = chestType,
						consumedRewards = rewards
					}
				});		
			}
		}



		#region Generation

		/// <summary>
		/// Assigned from outside; AddChest calls it every time a chest is placed, so it must be set
		/// before stars can cross the threshold.
		/// </summary>
		public ZINextChestTypeGenerator nextChestGenerator { get; set; }



		ZChestGeneralSettings _chestGeneralSettings;
		
		public ZChestGeneralSettings chestGeneralSettings
		{
			get { return _chestGeneralSettings ??= ZSettingsManager.instance.GetSettings<ZChestGeneralSettings>(); }
		}

		/// <summary>
		/// Publishes StarsAdded first, then either the events from AddChest or a StarsSet. Example
		/// with starsToNewChest 10 and stars 7: count 5 gives 12 ≥ 10, so with a free slot AddChest
		/// leaves 7+5−10 = 2. With no free slot, stars are held at 9. Count 2 simply gives 9. Only
		/// one chest is placed per call, so count 25 leaves 22 stars.
		/// </summary>
		public void Handle(ZProfileCmdChestStarsAdd message)
		{
			List<ZProfileEvent> events = new List<ZProfileEvent>();

			events.Add(new ZProfileEventChestStarsAdded()
			{
				value = message.count
			});

			int oldValue = this._dataProvider.data.chest.stars;
			
			if (this._dataProvider.data.chest.stars + message.count >= this.chestGeneralSettings.starsToNewChest)
			{
				if (this.HasFreeSlots())
				{
					events.AddRange(this.AddChest(this._dataProvider.data.chest.nextChestType, message.count));
				}
				else
				{
					// With every slot full, stars stop one below the threshold, so the next add
					// after a slot empties triggers a chest.
					this._dataProvider.data.chest.stars = this.chestGeneralSettings.starsToNewChest - 1;
					events.Add(new ZProfileEventChestStarsSet()
					{
						newValue = this._dataProvider.data.chest.stars, 
						oldValue = oldValue
					});
				}
			}
			else
			{
				this._dataProvider.data.chest.stars += message.count;
				events.Add(new ZProfileEventChestStarsSet()
				{
					newValue = this._dataProvider.data.chest.stars, 
					oldValue = oldValue
				});
			}

			this.PublishEvents(events);
		}

		/// <summary>
		/// Overwrites stars with no range check against starsToNewChest.
		/// </summary>
		public void Handle(ZProfileCmdChestStarsSet message)
		{
			int oldValue = this._dataProvider.data.chest.stars;
			
			this._dataProvider.data.chest.stars = message.value;
			
			this.PublishEvents(new List<ZProfileEvent>()
			{
				new ZProfileEventChestStarsSet()
				{
					oldValue = oldValue, 
					newValue = message.value
				}
			});
		}

		/// <summary>
		/// AddChest first shifts stars by message.stars − starsToNewChest. The StarsSet that
		/// follows then overwrites them, so stars end equal to message.stars and two StarsSet
		/// events go out.
		/// </summary>
		public void Handle(ZProfileCmdChestAdd message)
		{
			List<ZProfileEvent> events = new List<ZProfileEvent>();

			events.AddRange(this.AddChest(message.chestType, message.stars));
			
			this.PublishEvents(events);
			this.Handle(new ZProfileCmdChestStarsSet()
			{
				value = message.stars
			});
		}

		private void RegisterGenerationHandlers()
		{
			if(this._commandDispatcher != null)
			{
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestStarsAdd>(this);
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestStarsSet>(this);
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestAdd>(this);
			}
		}

		private void UnRegisterGenerationHandlers()
		{
			if(this._commandDispatcher != null)
			{
				this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestStarsAdd>(this);
				this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestStarsSet>(this);
				this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestAdd>(this);
			}
		}

		/// <summary>
		/// Runs only when the list is empty, so an existing profile keeps its slot count even if
		/// slotsCount in settings changes.
		/// </summary>
		private void TryInitSlots()
		{
			if (this._dataProvider.data.chest.slots.Count == 0)
			{
				for (int i = 0; i < this.chestGeneralSettings.slotsCount; i++)
				{
					this._dataProvider.data.chest.slots.Add(new ZProfileDataChestSlot()
					{
						index = i,
						chestType = "",
						state = ZProfileDataChestSlot.State.Empty
					});
				}
			}
		}

		/// <summary>
		/// Applies the same threshold rule as the StarsAdd handler, but takes a plain count and
		/// publishes its events at once.
		/// </summary>
		private void AddStars(int starsCount)
		{
			var events = new List<ZProfileEvent>()
			{
				new ZProfileEventChestStarsAdded()
				{
					value = starsCount
				}
			};

			int oldValue = this._dataProvider.data.chest.stars;
			
			if (this._dataProvider.data.chest.stars + starsCount >= this.chestGeneralSettings.starsToNewChest)
			{
				if (this.HasFreeSlots())
				{
					events.AddRange(this.AddChest(this._dataProvider.data.chest.nextChestType, starsCount));
				}
				else
				{
					this._dataProvider.data.chest.stars = this.chestGeneralSettings.starsToNewChest - 1;
					events.Add(new ZProfileEventChestStarsSet()
					{
						newValue = this._dataProvider.data.chest.stars, 
						oldValue = oldValue
					});
				}
			}
			else
			{
				this._dataProvider.data.chest.stars += starsCount;
				events.Add(new ZProfileEventChestStarsSet()
				{
					newValue = this._dataProvider.data.chest.stars, 
					oldValue = oldValue
				});
			}

			this.PublishEvents(events);
		}

		/// <summary>
		/// Returns its events instead of publishing them, so callers can send them in one batch
		/// after their own StarsAdded event.
		/// </summary>
		private List<ZProfileEvent> AddChest(string nextChest, int stars)
		{
			var chest = nextChest;
			
			// Requires an empty slot. Without one, FindIndex returns -1 and the assignment to
			// slots[index] throws.
			var index = this._dataProvider.data.chest.slots.FindIndex(s => s.state == ZProfileDataChestSlot.State.Empty);

			var chestData = new ZProfileDataChestSlot()
			{
				chestType = chest,
				index = index,
				state = ZProfileDataChestSlot.State.Closed
			};

			this._dataProvider.data.chest.chestCounter++;
			var oldStarsValue = this._dataProvider.data.chest.stars;
			// Carries over the surplus: stars 8 plus 5 added with threshold 10 leaves 3.
			this._dataProvider.data.chest.stars += stars - this.chestGeneralSettings.starsToNewChest;
			
			this._dataProvider.data.chest.slots[index] = chestData;
			// The following type is drawn right after placing a chest, and the NextTypeChanged
			// event reports the new value, not the type just placed.
			this._dataProvider.data.chest.nextChestType = nextChestGenerator.Generate();

			return new List<ZProfileEvent>()
			{
				new ZProfileEventChestNextTypeChanged()
				{
					chestType = this._dataProvider.data.chest.nextChestType
				},
				new ZProfileEventChestStarsSet()
				{
					newValue = this._dataProvider.data.chest.stars,
					oldValue = oldStarsValue
				},
				new ZProfileEventChestPutToSlot()
				{
					chestType = chest,
					slotIndex = index
				}
			};
		}

		private bool HasFreeSlots()
		{
			return this._dataProvider.data.chest.slots.Any(s => s.state == ZProfileDataChestSlot.State.Empty);
		}

		#endregion

		#region Unlocking

		ZChestUnlockingHolderSettings _chestUnlockingHolderSettings;
		
		public ZChestUnlockingHolderSettings chestUnlockingHolderSettings
		{
			get { return _chestUnlockingHolderSettings ??= ZSettingsManager.instance.GetSettings<ZChestUnlockingHolderSettings>(); }
		}


		/// <summary>
		/// Sets UnlockingProgress whatever the slot held before and stamps the current UTC time.
		/// The slot's reduceList is left as it is.
		/// </summary>
		public void Handle(ZProfileCmdChestUnlockingStart message)
		{
			var chestData = this._dataProvider.data.chest.slots[message.slotIndex];

			chestData.state = ZProfileDataChestSlot.State.UnlockingProgress;
			chestData.startTime = ZNewGlob<ZTimeManager>.instance.nowUtc;
			
			this.PublishEvents(new ZProfileEvent[]
			{
				new ZProfileEventChestUnlockingStarted()
				{
					slotIndex = message.slotIndex,
					chestType = chestData.chestType,
					startTime = chestData.startTime
				}
			});
		}

		/// <summary>
		/// Left time is measured before this reduction, then reduced and clamped at zero for the
		/// event. Example: duration 60 min, 20 min elapsed, earlier reductions 10 min gives 30 min
		/// left; a 45 min reduction reports 0. The full 45 min is stored in reduceList, and that
		/// sum drives completion.
		/// </summary>
		public void Handle(ZProfileCmdChestUnlockingTimeReduce message)
		{
			var events = new List<ZProfileEvent>();
			var chestData = this._dataProvider.data.chest.slots[message.slotIndex];
			
			if (chestData.state == ZProfileDataChestSlot.State.UnlockingProgress)
			{
				TimeSpan leftTime = this.GetLeftTime(chestData) - message.value;
			
				if (leftTime < TimeSpan.Zero)
				{
					leftTime = TimeSpan.Zero;
				}
				
				var e = new ZProfileEventChestUnlockingTimeReduced()
				{
					slotIndex = message.slotIndex, 
					chestType = chestData.chestType,
					gemsValue = message.gemsValue,
					value = message.value,
					leftTime = leftTime,
					reason = message.reason,
					transactionId = message.transactionId,
					profileId = message.profileId
				};
							
				// reduceList is the only record of reductions; HasUnlockingCompleted and
				// GetLeftTime sum it on every check.
				chestData.reduceList.Add(e);
				events.Add(e);
			}
			else
			{
				events.Add(new ZProfileEventChestUnlockingTimeReduceFailed()
				{
					slotIndex = message.slotIndex, 
					transactionId = message.transactionId,
					error = $"Cannot reduce time, because chest in slot {message.slotIndex} is not opening"
				});
			}
			
			this.PublishEvents(events);
		}

		/// <summary>
		/// Completion is not pushed by a timer or by time reduction. It is detected only here and
		/// in CheckUnlockingProgress at begin.
		/// </summary>
		public void Handle(ZProfileCmdChestUnlockingUpdate message)
		{
			var chestData = this._dataProvider.data.chest.slots[message.slotIndex];
			
			if (this.HasUnlockingCompleted(chestData))
			{
				this.PublishEvents(CompleteUnlocking(chestData));
			}
			else
			{
				this.PublishEvents(new ZProfileEvent[]
				{
					new ZProfileEventChestUnlockingUpdated()
					{
						// Sends the live slot object, not a copy.
						slot = chestData, 
						slotIndex = message.slotIndex
					}
				});
			}
		}
		
		private void RegisterUnlockingHandlers()
		{
			if(this._commandDispatcher != null)
			{
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestUnlockingStart>(this);
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestUnlockingTimeReduce>(this);
				this._commandDispatcher.RegisterHandler<ZProfileCmdChestUnlockingUpdate>(this);
			}
		}
		
		private void UnRegisterUnlockingHandlers()
		{
			if(this._commandDispatcher != null)
			{
				this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestUnlockingStart>(this);
				this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestUnlockingTimeReduce>(this);
				this._commandDispatcher.UnRegisterHandler<ZProfileCmdChestUnlockingUpdate>(this);
			}
		}

		/// <summary>
		/// Completes unlocks that ran out while the profile was not active. The event batch is
		/// published even when it is empty.
		/// </summary>
		private void CheckUnlockingProgress()
		{
			var events = new List<ZProfileEvent>();

			foreach (var chestData in this._dataProvider.data.chest.slots)
			{
				if (this.HasUnlockingCompleted(chestData))
				{
					events.AddRange(this.CompleteUnlocking(chestData));
				}
			}
			
			this.PublishEvents(events);
		}

		/// <summary>
		/// Completed when startTime + duration − now − sum of reductions ≤ 0. Example: start 12:00,
		/// duration 1 h, now 12:40, reductions 25 min gives 60 − 40 − 25 = −5 min, so true. Empty
		/// chestType or any other state gives false, and the chest type must have an entry in
		/// chestSettingsDict.
		/// </summary>
		private bool HasUnlockingCompleted(ZProfileDataChestSlot chestSlot)
		{
			bool result = false;
			
			if (!string.IsNullOrEmpty(chestSlot.chestType) 
			    && chestSlot.state == ZProfileDataChestSlot.State.UnlockingProgress)
			{
				var chestSettings = this.chestUnlockingHolderSettings.chestSettingsDict[chestSlot.chestType];
				TimeSpan reduceTime = TimeSpan.FromTicks(chestSlot.reduceList.Sum(x => x.value.Ticks));
				
				result = (chestSlot.startTime + chestSettings.duration) - ZNewGlob<ZTimeManager>.instance.nowUtc - reduceTime <= TimeSpan.Zero;
			}
			
			return result;
		}

		/// <summary>
		/// Uses the same formula as HasUnlockingCompleted without clamping, so an overdue chest
		/// yields a negative span. Slots not unlocking yield zero.
		/// </summary>
		private TimeSpan GetLeftTime(ZProfileDataChestSlot chestSlot)
		{
			TimeSpan result = TimeSpan.Zero;

			if (!string.IsNullOrEmpty(chestSlot.chestType) 
			    && chestSlot.state == ZProfileDataChestSlot.State.UnlockingProgress)
			{
				var chestSettings = this.chestUnlockingHolderSettings.chestSettingsDict[chestSlot.chestType];
				TimeSpan reduceTime = TimeSpan.FromTicks(chestSlot.reduceList.Sum(x => x.value.Ticks));
				
				result = (chestSlot.startTime + chestSettings.duration) - ZNewGlob<ZTimeManager>.instance.nowUtc - reduceTime;
			}
			
			return result;
		}
		
		/// <summary>
		/// chestType is kept so the open handler can read it later. reduceList is cleared so
		/// reductions from this unlock do not count toward the next one.
		/// </summary>
		private List<ZProfileEvent> CompleteUnlocking(ZProfileDataChestSlot chestSlotData)
		{
			chestSlotData.state = ZProfileDataChestSlot.State.Unlocked;
			chestSlotData.reduceList.Clear();
			return new List<ZProfileEvent>()
			{
				new ZProfileEventChestUnlockingCompleted()
				{
					slotIndex = chestSlotData.index,
					chestType = chestSlotData.chestType
				}
			};
		}

		#endregion
	}
}
