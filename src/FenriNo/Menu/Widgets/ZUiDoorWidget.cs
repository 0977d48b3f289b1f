using System;
using System.Collections;
using System.Collections.Generic;
using FenriNo.AppLogic.Consumables.Client;
using FenriNo.Menu.Utils;
using FenriNo.Settings.Gameplay;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.Menu.Widgets
{
	/// <summary>
	/// A door of the break-in screen. Opening it costs keys: with too few the not-enough-keys
	/// popup opens and the door stays shut; once paid the door swings open and shows the dungeon's
	/// entrance if it hides it, or a bare wall. The screen hears when the opening starts (with the
	/// keys spent) and when the door is open.
	/// </summary>
	public class ZUiDoorWidget : ZUiBaseWidget
	{
		public enum State
		{
			Closed,
			Opening,
			Opened,
			Empty
		}

		[SerializeField]
		private ZButton _button;

		[SerializeField]
		private int _keysToOpen = 1;

		[SerializeField]
		private GameObject _goClosed;

		[SerializeField]
		private GameObject _goEntrance;

		[SerializeField]
		private GameObject _goWall;

		[SerializeField]
		private GameObject _goKeyStart;

		[SerializeField]
		private GameObject _goKeyTarget;

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _openAction;

		private ZGameplayModeType _gameplayModeType;
		private Action<ZUiDoorWidget, int> _startOpened;
		private Action<ZUiDoorWidget> _opened;
		private bool _interactable;

		public int number { get; private set; }

		public bool hasEntrance { get; private set; }

		public State state { get; private set; }

		public GameObject goKeyStart
		{
			get { return _goKeyStart; }
		}

		public GameObject goKeyTarget
		{
			get { return _goKeyTarget; }
		}

		public bool interactable
		{
			get { return _interactable; }
			set
			{
				_interactable = value;
				_button.interactable = value && state == State.Closed;
			}
		}

		private void Awake()
		{
			_button.onClickEnd.AddListener(OnClick);
		}

		/// <summary>
		/// Shuts the door and tells it whether it hides the entrance.
		/// </summary>
		public void Setup(ZGameplayModeType gameplayModeType, int doorNumber, bool isEntrance,
			Action<ZUiDoorWidget, int> startOpened, Action<ZUiDoorWidget> opened)
		{
			_gameplayModeType = gameplayModeType;
			number = doorNumber;
			hasEntrance = isEntrance;
			_startOpened = startOpened;
			_opened = opened;

			SetState(State.Closed);
		}

		public void OnClick()
		{
			if (_interactable && state == State.Closed)
			{
				StartCoroutine(CoOpen());
			}
		}

		private IEnumerator CoOpen()
		{
			_button.interactable = false;

			var checkJob = new ZJobCheckEnoughKeys(_keysToOpen);
			yield return this.ScheduleAndWaitJob(checkJob);

			ZJobTrySpentKeys spendJob = null;
			if (checkJob.isSuccessful)
			{
				var context = new Dictionary<string, string> { { "door_index", number.ToString() } };
				spendJob = new ZJobTrySpentKeys(_keysToOpen, IsPve() ? "pve" : "pvp", context);
				yield return this.ScheduleAndWaitJob(spendJob);
			}

			if (spendJob == null || !spendJob.isSuccessful)
			{
				_button.interactable = _interactable;
				yield break;
			}

			SetState(State.Opening);
			if (_startOpened != null)
			{
				_startOpened(this, _keysToOpen);
			}

			if (_openAction != null)
			{
				var action = _aspectAction.PlayAction(_openAction, ZActionKey.target, gameObject);
				yield return _aspectAction.WaitAction(action);
			}

			SetState(hasEntrance ? State.Opened : State.Empty);
			if (_opened != null)
			{
				_opened(this);
			}
		}

		private bool IsPve()
		{
			return _gameplayModeType == ZGameplayModeType.Pve ||
			       _gameplayModeType == ZGameplayModeType.PVE ||
			       _gameplayModeType == ZGameplayModeType.PVE25;
		}

		private void SetState(State value)
		{
			state = value;
			_goClosed.SetActive(value == State.Closed || value == State.Opening);
			_goEntrance.SetActive(value == State.Opened);
			_goWall.SetActive(value == State.Empty);
			_button.interactable = _interactable && value == State.Closed;
		}
	}
}
