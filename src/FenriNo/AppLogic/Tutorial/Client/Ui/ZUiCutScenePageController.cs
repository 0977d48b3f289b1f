/*
 * A cut-scene page that reveals its slides one per click, in order of each slide's index field.
 * When a click finds no slide with the next index, it raises allSlidesShown. Becoming visible
 * resets the position and immediately shows the first slide. Interaction state adds or removes the
 * PointerClick listener. CoShowNextSlide turns the trigger off while hide and show animations run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using FenriNo.Menu.Widgets;
using JalriNor.Unity3d;

namespace FenriNo.AppLogic.Tutorial.Client.Ui
{
	public class ZUiCutScenePageController : ZUiInteractableWidget
	{
		[SerializeField] private bool _hidePreviousSlide = true;
		[SerializeField] private EventTrigger _eventTrigger = null;
		[SerializeField] private ZUiCutSceneSlideController[] _slides = null;

		/// <summary>
		/// -1 means no slide has been shown yet. The first advance moves it to 0.
		/// </summary>
		private int _currentSlide = -1;
		private ZUiCutSceneSlideController _previousSlide;

		public event Action<ZUiCutScenePageController> allSlidesShown;

		#region ZUiInteractableWidget

		protected override void DoSetVisibility(bool value)
		{
			if (!value)
			{
				Array.ForEach(_slides, slide => slide.isVisible = false);
			}

			if (value)
			{
				_currentSlide = -1;
				// Acts as a first click so the slide with index 0 appears without waiting for
				// input. It does nothing unless the page is already interactable.
				OnTriggerClick(null);
			}
		}

		protected override void DoSetInteraction(bool value)
		{
			if (value)
			{
				_eventTrigger.AddListener(EventTriggerType.PointerClick, OnTriggerClick);
			}
			else
			{
				// Removes the listener only when a PointerClick entry exists on the trigger.
				if (_eventTrigger.triggers.Find(x => x.eventID == EventTriggerType.PointerClick) != null)
				{
					_eventTrigger.RemoveListner(EventTriggerType.PointerClick, OnTriggerClick);
				}
			}

			_eventTrigger.enabled = value;
			Array.ForEach(_slides, slide => slide.isInteractable = value);
		}

		#endregion

		#region private methods

		private void OnTriggerClick(BaseEventData arg)
		{
			if (!isInteractable) return;
			StartCoroutine(CoShowNextSlide());
		}

		private IEnumerator CoShowNextSlide()
		{
			// Turned off during the animations so extra clicks cannot start overlapping
			// coroutines. It is turned back on at the end.
			_eventTrigger.enabled = false;
			if (_hidePreviousSlide && _previousSlide != null)
			{
				yield return _previousSlide.Hide();
			}

			_currentSlide++;
			// Slides are matched by their index field, not by array position. A gap ends the page:
			// with indexes 0, 1 and 3, the click after slide 1 raises allSlidesShown.
			var slide = _slides.FirstOrDefault(x => x.index == _currentSlide);

			if (slide != null)
			{
				slide.isVisible = true;
				yield return slide.Show();
				_previousSlide = slide;
			}
			else
			{
				// _currentSlide has already moved past the last index. Each further click
				// therefore raises the event again.
				allSlidesShown?.Invoke(this);
			}

			_eventTrigger.enabled = true;
		}

		#endregion
	}
}
