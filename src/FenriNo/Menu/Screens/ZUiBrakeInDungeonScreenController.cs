/*
 * Runs the door-picking screen that leads into a dungeon. Setup marks one randomly chosen door as
 * the good one and gives every door two callbacks. Starting to open a door adds its keys to a
 * per-visit tally and flies a copy of the key to that door. Once a door reports that it is opened,
 * the tally goes either to entranceFoundHandler or to a new game-start job, and then into a
 * dungeon_entered analytics event. Blur on the lobby background frame is on while the screen shows
 * and off while it hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.Gameplay.Job;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using FenriNo.Settings.Gameplay;
using JalriNor.Model;
using Debug = JalriNor.Global.ZDebug;
using FenriNo.Common.Jobs;

namespace FenriNo.Menu.Screens
{
	public class ZUiBrakeInDungeonScreenController : ZUiBaseWidget
	{
		public event Action eventBreakInBackButtonClicked;

		//
		// Property
		//

		public ZButton backButton
		{
			get
			{
				return _backButton;
			}
		}

		/// <summary>
		/// When set, receives the spent-key total on entry in place of the default game-start job.
		/// </summary>
		public Action<int> entranceFoundHandler { get; set; }

		//
		// Inspector Fields
		//

		[SerializeField]
		private ZButton _backButton;

		[SerializeField]
		private ZUiDoorWidget[] _doors;

		/// <summary>
		/// Template for the flying key; each copy is created under the template's own parent.
		/// </summary>
		[SerializeField]
		private GameObject _keyPrefab;

		[SerializeField]
		private ZAction _spentKeyAction;

		[SerializeField]
		private ZAspectAction _aspectAction;

		//
		// Fields
		//

		private ZGameplayModeSettings _gameplayModeSettings;

		private int _spentKeys;

		private bool _needResetDoors = true;

		//
		// View Controller
		//

		protected override void DoWillShow(object context)
		{
			ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

			// The keys spent on this visit's doors, counted as each door starts opening (a refill
			// meanwhile does not change it).
			_spentKeys = 0;
		}

		protected override void DoWillHide()
		{
			ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
		}

		//
		// Public
		//

		public void Setup(ZGameplayModeSettings gameplayModeSettings)
		{
			// Doors are reshuffled and re-enabled only when different settings arrive. Calling
			// again with the same settings leaves the doors as they are, including any disabled by
			// an entrance.
			if (_gameplayModeSettings != gameplayModeSettings)
			{
				_gameplayModeSettings = gameplayModeSettings;

				int goodDoorIndex = ZRandomUtility.Range(0, _doors.Length);

                for (int i = 0; i < _doors.Length; ++i)
			    {
			        var doorWidget = _doors[i];
			        doorWidget.Setup(gameplayModeSettings.type, i, goodDoorIndex == i, OnStartDoorOpened, OnDoorOpened);
                    doorWidget.interactable = true;
                }

				backButton.interactable = true;
			}
		}

		public ZUiDoorWidget GetDoorWidget(int doorIndex)
		{
			// Matches on each widget's number rather than its array position, and returns null
			// when no door has that number.
			return _doors.FirstOrDefault(x => x.number == doorIndex);
		}

		//
		// Handlers
		//

		public void OnBackButtonClicked()
		{
			string screenName = ZNewGlob<ZUiManager>.instance.previousScreenName;
			ZNewGlob<ZUiManager>.instance.ShowScreen(screenName);

		    if (eventBreakInBackButtonClicked != null)
		    {
		        eventBreakInBackButtonClicked();
		    }
        }

		//
		// Private
		//

		private void OnStartDoorOpened(ZUiDoorWidget doorWidget, int keys)
		{
			// Once an entrance door starts opening, every door and the back button are locked, so
			// no more keys can be spent and the screen cannot be left mid-entry.
			if (doorWidget.hasEntrance)
			{
				Array.ForEach(_doors.ToArray(), x => x.interactable = false);
				backButton.interactable = false;
			}

			_spentKeys += keys;

			// Each call starts its own coroutine, so several key animations can run at once.
			StartCoroutine(CoPlaySpentKeys(doorWidget));
		}

		private void OnDoorOpened(ZUiDoorWidget doorWidget)
		{
			if (doorWidget.state == ZUiDoorWidget.State.Opened)
			{
				// For example, three doors opened gives 3 keys spent, reported as doors_opened.
				int keys = _spentKeys;

			    if (entranceFoundHandler != null)
			    {
			        entranceFoundHandler(keys);
			    }
			    else 
				{
					// Without a handler, the stored settings and the key total start the game
					// directly.
					ZJobGameStart jobGameStart = new ZJobGameStart(_gameplayModeSettings, keys);
					jobGameStart.Schedule(null);
				}

				//logging
				Dictionary<string, object> eventParams =
					new Dictionary<string, object> { { "doors_opened", keys } };
				this.SendEvent("dungeon_entered", eventParams);
			}
		}

		private IEnumerator CoPlaySpentKeys(ZUiDoorWidget doorWidget)
		{
			GameObject goNewKey = Instantiate(_keyPrefab, _keyPrefab.transform.parent);
			goNewKey.transform.position = doorWidget.transform.position;

			Vector3 from = doorWidget.goKeyStart.GetComponent<RectTransform>().position;
			Vector3 to = doorWidget.goKeyTarget.GetComponent<RectTransform>().position;

			// Moves the copy from the door's key-start point to its key-target point over a
			// duration of 1; the copy is destroyed only after the action ends.
			ZAction action = _aspectAction.PlayAction(_spentKeyAction, "sprite", goNewKey, "target", goNewKey, ZActionKey.position, from, ZActionKey.to, to, "duration", 1F);
			yield return this.WaitAction(action);

			Destroy(goNewKey);
		}
	}
}
