/*
 * Replays changes to one consumable as UI animations, either as soon as the change event arrives
 * or later, when the reward it belongs to is claimed. Subclasses supply the event holder, the
 * current value, and the source and destination objects for the particle. Each handled event goes
 * into the holder first. Events whose initiator is not postponed start CoApplyChange at once.
 * Postponed events wait until a matching claim event, and the claim callbacks then pick them out
 * of the cached holder by initiator. Bus registration and claim subscriptions exist only between
 * profile_set and logout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Consumables.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Common.Messaging;
using FenriNo.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using UnityEngine;
using Lean.Pool;

namespace FenriNo.AppLogic.Consumables.Client.Ui
{
	public abstract class ZUiConsumablesChangesController<TEvent> : ZNewGlob<ZUiConsumablesChangesController<TEvent>>, ZIEventHandler<TEvent>
		where TEvent : ZProfileEventConsumablesChanged
	{
		[SerializeField] protected ZAspectAction _aspectAction;
		[SerializeField] protected ZAction _earnAction;
		[SerializeField] protected ZAction _spentAction;
		[SerializeField] protected ZAction _changeAction;
		[SerializeField] protected Transform _particleParent;
		[SerializeField] protected LeanGameObjectPool _particlePool;

		/// <summary>
		/// Filled once in DoLoad from GetPostponedInitiatorNames, so an override must return its
		/// list before load.
		/// </summary>
		private List<string> _postponedInitiatorNames;
		/// <summary>
		/// Cached in DoLoad and read by the claim callbacks to find the postponed events.
		/// </summary>
		private ZIEventHolder<ZProfileEvent> _eventHolder;

		protected abstract int GetCurrentValue();
		protected abstract ZIEventHolder<ZProfileEvent> GetEventHolder();
		protected abstract GameObject GetSourceGameObject(TEvent message);
		protected abstract GameObject GetDestinationGameObject(TEvent message);

		protected override void DoLoad()
		{
			this.SubscribeEvent("profile_set", OnProfileInited);
			this.SubscribeEvent("logout", OnProfileLogout);

			_postponedInitiatorNames = new List<string>(GetPostponedInitiatorNames());
			_eventHolder = GetEventHolder();

			// If the profile is already inited, profile_set has already fired and will not come
			// again, so the handler is called directly to register on the bus.
			if (ZProfileManager.instance.isInited)
			{
				OnProfileInited(null);
			}
		}

		protected override void DoUnload()
		{
			this.TryUnsubscribeEvent("profile_set", OnProfileInited);
			this.TryUnsubscribeEvent("logout", OnProfileLogout);

			// Mirrors DoLoad: undoes the bus registration and claim subscriptions made while the
			// profile was inited.
			if (ZProfileManager.instance.isInited)
			{
				OnProfileLogout(null);
			}
		}

		#region Handle

		/// <summary>
		/// The message is stored even when it is applied at once; CoApplyChange removes it, so only
		/// postponed messages stay in the holder until a claim.
		/// </summary>
		public void Handle(TEvent message)
		{
			GetEventHolder().Add(message);

			if (!_postponedInitiatorNames.Contains(message.initiator))
			{
				ApplyChange(message);
			}
		}

		#endregion

		#region apply_change

		protected void ApplyChange(TEvent message)
		{
			StartCoroutine(CoApplyChange(message));
		}

		/// <summary>
		/// Worked case: current 100 and delta -30 give new value 70. The spent action plays from
		/// 100 to 70 with value 30, then the change action plays with the same numbers.
		/// </summary>
		protected virtual IEnumerator CoApplyChange(TEvent message)
		{
			int curValue = GetCurrentValue();
			int newValue = curValue + message.delta;

			DoApplyChange(message);
			// Removed before the first yield, so a later claim callback does not find it and start
			// it again.
			GetEventHolder().Remove(message);

			ZAction earnSpentAction = null;

			// With zero delta neither earn nor spent plays and no particle spawns, but the change
			// action below still runs with value 0.
			if (message.delta != 0)
			{
				earnSpentAction = message.delta > 0 ? _earnAction : _spentAction;
			}

			if (earnSpentAction != null)
			{
				GameObject destGo = GetDestinationGameObject(message);
				GameObject sourceGo = GetSourceGameObject(message);

				// A particle needs both ends; if either object is null, only the change action
				// plays.
				if (destGo != null && sourceGo != null)
				{
					GameObject particleGo = _particlePool.Spawn(Vector3.zero, Quaternion.identity, _particleParent);
					ZAction particleAction = _aspectAction.PlayAction(earnSpentAction, "target", particleGo, ZActionKey.from, (float)curValue, ZActionKey.to, (float)newValue, "value", (float)Mathf.Abs(message.delta), "source", sourceGo, "source_position", sourceGo.transform.position, "destination", destGo, "destination_position", destGo.transform.position);

					yield return this.WaitAction(particleAction);

					// Returns the particle to the pool only after the earn or spent action has
					// finished.
					_particlePool.Despawn(particleGo);
					particleGo = null;
				}
			}

			ZAction changeAction = _aspectAction.PlayAction(_changeAction, ZActionKey.from, (float)curValue, ZActionKey.to, (float)newValue, "value", (float)Mathf.Abs(message.delta));

			yield return this.WaitAction(changeAction);
		}

		protected virtual void DoApplyChange(TEvent message)
		{
		}

		/// <summary>
		/// An initiator added here but not matched by any claim callback below is never replayed by
		/// this class.
		/// </summary>
		protected virtual IEnumerable<string> GetPostponedInitiatorNames()
		{
			return new List<string>
			{
				"chest",
				"league",
				"level_up",
				"pvp",
				"pve",
			};
		}

		#endregion

		#region callbacks

		private void OnProfileInited(ZEventContext eventContext)
		{
			// Puts this controller on the "appLogic" event bus so Handle starts receiving TEvent
			// messages.
			ZEventBus.GetBus("appLogic").RegisterHandler<TEvent>(this);
			this.SubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
			this.SubscribeEvent("level_up_reward_claim", OnLevelUpRewardClaim);
			this.SubscribeEvent("league_reward_claim", OnLeagueRewardClaim);
			this.SubscribeEvent("chest_reward_claim", OnChestRewardClaim);
		}

		private void OnProfileLogout(ZEventContext eventContext)
		{
			ZEventBus.GetBus("appLogic").UnRegisterHandler<TEvent>(this);
			this.TryUnsubscribeEvent("geme_result_reward_claim", OnGameResultRewardClaim);
			this.TryUnsubscribeEvent("level_up_reward_claim", OnLevelUpRewardClaim);
			this.TryUnsubscribeEvent("league_reward_claim", OnLeagueRewardClaim);
			this.TryUnsubscribeEvent("chest_reward_claim", OnChestRewardClaim);
		}

		private void OnGameResultRewardClaim(ZEventContext eventContext)
		{
			// The game result claim releases both the "pvp" and "pve" events.
			IEnumerable<TEvent> messages = _eventHolder.Get<TEvent>().Where(x => x.initiator == "pvp" || x.initiator == "pve");

			foreach (TEvent message in messages)
			{
				ApplyChange(message);
			}
		}

		private void OnLevelUpRewardClaim(ZEventContext eventContext)
		{
			IEnumerable<TEvent> messages = _eventHolder.Get<TEvent>().Where(x => x.initiator == "level_up");

			foreach (TEvent message in messages)
			{
				ApplyChange(message);
			}
		}

		private void OnLeagueRewardClaim(ZEventContext eventContext)
		{
			IEnumerable<TEvent> messages = _eventHolder.Get<TEvent>().Where(x => x.initiator == "league");

			foreach (TEvent message in messages)
			{
				ApplyChange(message);
			}
		}

		private void OnChestRewardClaim(ZEventContext eventContext)
		{
			IEnumerable<TEvent> messages = _eventHolder.Get<TEvent>().Where(x => x.initiator == "chest");

			foreach (TEvent message in messages)
			{
				ApplyChange(message);
			}
		}

		#endregion
	}
}
