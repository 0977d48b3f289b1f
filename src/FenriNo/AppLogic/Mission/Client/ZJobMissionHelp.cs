/*
 * Guides the player through a mission's help sequence by pointing a tutorial arrow at one
 * on-screen object after another. DoExecute announces the help, listens for logout, asks the
 * missions popup to hide and starts CoExecute. CoExecute builds the list of targets, waits for the
 * popup's hide notification, then runs CoWaitAction once per target, which shows the arrow and
 * waits for a click. The shared flag _isActive, cleared on logout, ends every wait early. The job
 * is fetched with true when the list had items and false when it was empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JalriNor;
using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Chest.Client;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Mission.Client.Ui;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings.Ext;
using FenriNo.Menu.Popups.Tutorial;
using FenriNo.Menu.Utils;

namespace FenriNo.AppLogic.Mission.Client
{
	public class ZJobMissionHelp : ZJob<ZAnsSimple>
	{
		private const string _chestSlotFormat = "lobby_chest_slot_{0}_button";

		/// <summary>
		/// Mechanics ids whose targets are worked out from live state instead of from configured
		/// help settings; each resolver returns an empty or one-item list.
		/// </summary>
		private static Dictionary<string, Func<ZMissionSettings, List<ZMissionMechanicsHelpItemSettings>>> _findTargetObjectMethods =
			new Dictionary<string, Func<ZMissionSettings, List<ZMissionMechanicsHelpItemSettings>>>()
			{
				{"upgrade_object", settings =>
				{
					var result = new List<ZMissionMechanicsHelpItemSettings>();
					// A missing key, or a value that is not a string, leaves the name null or
					// empty, so no target is added.
					string upgradeName = settings.mechanicsParams.ContainsKey("upgrade_name") ? settings.mechanicsParams["upgrade_name"] as string : string.Empty;
					
					if (!string.IsNullOrEmpty(upgradeName))
					{
						var upgradeGroup = ZUpgradeGroupUtility.GetGroupByKey(upgradeName);
						// Any group other than Dungeon points at the objects button with no
						// rotation; Dungeon points at the dungeon button with the arrow turned
						// -60.
						if (upgradeGroup != ZUpgradeGroup.Dungeon)
						{
							result.Add(new ZMissionMechanicsHelpItemSettings() { objectName = "lobby_upgrades_objects_button", arrowRotation = 0});
						}
						else
						{
							result.Add(new ZMissionMechanicsHelpItemSettings() { objectName = "lobby_upgrades_dungeon_button", arrowRotation = -60});
						}
					}
					return result;
				}},
				{"open_chest", settings =>
				{
					var result = new List<ZMissionMechanicsHelpItemSettings>();
					string chestType = settings.mechanicsParams.ContainsKey("chest_type") ? settings.mechanicsParams["chest_type"] as string : string.Empty;
					// With a chest type, the first occupied slot holding that type is chosen;
					// without one, the first occupied slot of any type.
					ZProfileDataChestSlot chestSlot = !string.IsNullOrEmpty(chestType) 
						? ZNewGlob<ZChestManager>.instance.profileData.slots.ToList().Find(x => x.state != ZProfileDataChestSlot.State.Empty && x.chestType == chestType) 
						: ZNewGlob<ZChestManager>.instance.profileData.slots.ToList().Find(x => x.state != ZProfileDataChestSlot.State.Empty);

					if (chestSlot != null)
					{
						int chestSlotIndex = chestSlot.index;
						// For example, slot index 2 gives "lobby_chest_slot_2_button".
						result.Add(new ZMissionMechanicsHelpItemSettings() { objectName = string.Format(_chestSlotFormat, chestSlotIndex), arrowRotation = 0 });
					} 
					else
					{
						// With no occupied slot, the arrow points at the PvP button.
						result.Add(new ZMissionMechanicsHelpItemSettings() { objectName = "lobby_pvp_button", arrowRotation = 0});
					}
					return result;
				}}
			};
		
		private string _missionId;

		public ZUiMissionsPopupController missionsPopupController => ZUiWidgetsUtility.GetPopupController<ZUiMissionsPopupController>("missions_popup");

		/// <summary>
		/// Set back to true before each wait and cleared by the popup's eventDidHide.
		/// </summary>
		private bool _missionPopupIsShown = true;
		/// <summary>
		/// Set by CoWaitAction: true only when the clicked object is the expected target.
		/// </summary>
		private bool _itemResult;
		/// <summary>
		/// True from DoExecute until logout; every WaitWhile checks it, so logout lets the
		/// coroutine run to its end.
		/// </summary>
		private bool _isActive;

		public ZJobMissionHelp(string missionId)
		{
			_missionId = missionId;
		}

		protected override void DoExecute()
		{
			ZObjectExtEvent.SendEvent(this, "mission_help_activated", "mission_id", _missionId);
			_isActive = true;
			this.SubscribeEvent("logout", OnProfileLogout);

			// The coroutine started next holds the steps until this popup reports it is hidden.
			ZNewGlob<ZUiManager>.instance.TryHidePopup("missions_popup", null);
			StartCoroutine(CoExecute());
		}

		protected override void DoFetch(ZAnsSimple ans)
		{
			this.TryUnsubscribeEvent("logout", OnProfileLogout);
		}

		private void OnProfileLogout(ZEventContext context)
		{
			_isActive = false;
			
			// Detaches the hide listener that CoExecute may still have attached while waiting.
			missionsPopupController.eventDidHide -= OnMissionPopupDidHide;
		}
		
		private IEnumerator CoExecute()
		{
			var sequence = new List<ZMissionMechanicsHelpItemSettings>();
			var missionSettings = ZNewGlob<ZMissionManager>.instance.GetMissionSettings(_missionId);
			if (missionSettings != null)
			{
				// A built-in resolver takes precedence over any configured help sequence for the
				// same mechanics id.
				if (_findTargetObjectMethods.ContainsKey(missionSettings.mechanicsId))
				{
					sequence = _findTargetObjectMethods[missionSettings.mechanicsId].Invoke(missionSettings);
				}
				else
				{
					var sequenceSetting = ZNewGlob<ZMissionManager>.instance.GetHelpSettings(missionSettings.mechanicsId);
					if (sequenceSetting != null)
					{
						sequence = sequenceSetting.sequence;
					}
				}
				
			}
			
			// An empty list (no settings, no help config, or a resolver that found nothing)
			// fetches false at once, without waiting.
			if (sequence.Count > 0)
			{
				_missionPopupIsShown = true;
				missionsPopupController.eventDidHide += OnMissionPopupDidHide;
				yield return new WaitWhile(() => _isActive && _missionPopupIsShown);
				missionsPopupController.eventDidHide -= OnMissionPopupDidHide;
				
				foreach (var item in sequence)
				{
					// Reset for each step; a target that is not registered leaves it false and so
					// stops the loop.
					_itemResult = false;
					yield return CoWaitAction(item);
					if (!_itemResult || !_isActive)
						break;
				}
				// Fetched as true whether or not every step was completed.
				Fetch(new ZAnsSimple(true));
			}
			else
			{
				Fetch(new ZAnsSimple(false));
			}
		}

		private void OnMissionPopupDidHide(ZUiBaseWidget sender, object context)
		{
			_missionPopupIsShown = false;
		}

		private IEnumerator CoWaitAction(ZMissionMechanicsHelpItemSettings settings)
		{
			string clickedObjectName = String.Empty;
			// Records the name of any interactable object that is clicked into the local captured
			// by the wait below.
			ZEventEntry.EventDelegate buttonClickEndDelegate = eventContext =>
			{
				var currentClickObjectName = eventContext.GetValue<string>("interactable_object_name");
				clickedObjectName = currentClickObjectName;
			};
			
			var targetObject = ZNewGlob<ZInteractableObjectsContainer>.instance.GetObject(settings.objectName);
			if (targetObject != null)
			{
				this.SubscribeEvent("interactable_object_click_event", buttonClickEndDelegate);
				var rectTransform = targetObject.GetComponent<RectTransform>();
				// Any arrow that is already showing is hidden before the arrow is shown on the new
				// target.
				if (ZNewGlob<ZUiTutorialArrow>.instance.IsShown())
				{
					ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				}
				ZNewGlob<ZUiTutorialArrow>.instance.Show(rectTransform, settings.arrowRotation);
				// Ends on the first click of any interactable object, or on logout.
				yield return new WaitWhile(() => _isActive && String.IsNullOrEmpty(clickedObjectName));
				// A click on a different object fails the step, and CoExecute then stops the
				// sequence.
				_itemResult = clickedObjectName == settings.objectName;
				if (ZNewGlob<ZUiTutorialArrow>.instance.IsShown())
				{
					ZNewGlob<ZUiTutorialArrow>.instance.TryHide();
				}
				this.TryUnsubscribeEvent("interactable_object_click_event", buttonClickEndDelegate);
			}
		}
	}
}
