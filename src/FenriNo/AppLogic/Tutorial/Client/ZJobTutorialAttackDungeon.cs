/*
 * Job that simulates a bot attacking the player's dungeon during the tutorial. It builds a bot,
 * lets it explore the given dungeon settings and turns the outcome into a result record. It then
 * publishes an attack command and waits for the resulting attacked event, and finishes with that
 * event. With expectedResult null or true, success comes from the exploration and an orb may be
 * stolen during a running ritual. With false, the attack is forced to a revenged success that
 * steals nothing and carries per-room damage taken from the settings.
 */
using System;
using System.Collections;
using UnityEngine;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Pvp.Logic;
using FenriNo.AppLogic.Ritual.Client;
using FenriNo.AppLogic.Ritual.Common.Profile;
using FenriNo.Common.Jobs;
using FenriNo.Common.Messaging;
using FenriNo.Settings.Dungeon;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor;
using JalriNor.Global;
using JalriNor.Model;
using JalriNor.Skeleton;
using JalriNor.User;

namespace FenriNo.AppLogic.Tutorial.Client
{
	public class ZJobTutorialAttackDungeon : ZJob<ZJobWaitEvent<ZProfileEventDefenceDungeonWasAttacked>.Ans>,
		ZIEventHandler<ZProfileEventDefenceDungeonWasAttacked>, ZIMessageHandler<ZProfileEventDefenceDungeonWasAttacked>
	{
		#region private fields

		/// <summary>
		/// Constructor defaults: bot level 1, no dungeon settings, and no expected result.
		/// </summary>
		private int _botLevel = 1;
		private ZDungeonSettings _dungeonSettings;
		private bool _hasAnswer;
		private bool? _expectedResult;
		private ZProfileEventDefenceDungeonWasAttacked _message;

		#endregion

		#region public methods

		public ZJobTutorialAttackDungeon(int botLevel = 1, ZDungeonSettings dungeonSettings = null, bool? expectedResult = null)
		{
			_botLevel = botLevel;
			_dungeonSettings = dungeonSettings;
			_expectedResult = expectedResult;
		}

		protected override void DoExecute()
		{
			StartCoroutine(CoExecute());
		}

		public void Handle(ZProfileEventDefenceDungeonWasAttacked message)
		{
			_hasAnswer = true;
			_message = message;
		}

		#endregion

		#region private methods

		private IEnumerator CoExecute()
		{
			var defender = new ZBotOpponent(ZNameRandomGenerator.GetNickname(), _botLevel);

			var dungeonResult = defender.Explore(_dungeonSettings);
			// The attack succeeds when the explored dungeon's remaining health is zero or below.
			var isAttackSuccessfull = dungeonResult.health <= 0;
			var profileResult = new ZProfileDataDefenceDungeonResult
			{
				userName = defender.name,
				userLevel = defender.level,
				isSuccessful = isAttackSuccessfull,
				stolenGold = 0,
				stolenOrb = 0,
				userPower = defender.power
			};
			
			// A null expected result follows the same path as true.
			if (_expectedResult == null || _expectedResult.Value)
			{
				if (ZRitualManager.instance.state == ZProfileDataRitual.State.Executing)
				{
					// Picks a random totem slot and records its orb value as stolen. This happens
					// only while the ritual is executing; otherwise stolenOrb stays 0.
					var slotIndex = ZRandomUtility.Range(0, ZRitualManager.instance.totemSlotIds.Count);
					var slot = ZRitualManager.instance.totemSlotIds[slotIndex];
					var orbValue = ZRitualManager.instance.GetSlot(slot).orbValue;
					profileResult.orbSlotId = slot;
					profileResult.stolenOrb = orbValue;
				}
			}
			else
			{
				// This branch overrides the explored outcome, whatever the dungeon's health was.
				profileResult.isSuccessful = true;
				profileResult.isRevenged = true;
				profileResult.stolenOrb = 0;

				if (_dungeonSettings != null)
				{
					for (int i = 0; i < _dungeonSettings.rooms.Count; i++)
					{
						var roomSettings = _dungeonSettings.rooms[i];
						profileResult.roomResults.Add(new ZProfileDataDefenceExplorationRoomResult());

						foreach (var monsterId in roomSettings.monsters)
						{
							// Starts each monster key at 0 and adds that monster's value. A room
							// listing monster "a" with value 3 yields damage 3 for "a" in that
							// room's result.
							if (!profileResult.roomResults[i].inflictedDamageObjects.ContainsKey(monsterId.Key))
							{
								profileResult.roomResults[i].inflictedDamageObjects[monsterId.Key] = 0;
							}

							profileResult.roomResults[i].inflictedDamageObjects[monsterId.Key] += monsterId.Value;
						}
					}
				}
			}

			var cmd = new ZProfileCmdDefenceDungeonAttack
			{
				result = profileResult,
				time = ZNewGlob<ZTimeManager>.instance.nowUtc
			};

			// The handler is registered and _hasAnswer reset before publishing, so an event raised
			// while the command is handled is not missed.
			ZEventBus.GetBus().RegisterHandler(this);
			_hasAnswer = false;
			ZCommandBus.GetBus().Publish(cmd);

			// Waits frame by frame until Handle sets the flag. There is no timeout.
			yield return new WaitWhile(() => !_hasAnswer);

			ZEventBus.GetBus().UnRegisterHandler(this);

			// Always reports true together with the received event.
			Fetch(new ZJobWaitEvent<ZProfileEventDefenceDungeonWasAttacked>.Ans(true, _message));
		}

		#endregion
	}
}
