/*
 * Plays a swipe hint animation between two world points after converting them into canvas-centred
 * coordinates. Awake registers the instance in a static property, so the most recently awakened
 * one is the one reached. Show converts both points, stores the duration, activates the content
 * and starts a coroutine that plays the swipe action with from, to and duration parameters and
 * waits for it. Hide ends any running action, stops coroutines and deactivates the content.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups.Tutorial
{
	public class ZUiSwipeTooltip : ZUiBaseWidget
	{
		[SerializeField]
		private Camera _uiCamera;
		[SerializeField]
		private Canvas _canvas;
		private RectTransform _canvasRectTransform;

		[SerializeField]
		private GameObject _content;

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _swipeAction;

		private Vector3 _from;
		private Vector3 _to;
		private float _delay;

		private ZAction _playedAction;

		public static ZUiSwipeTooltip instance { get; private set; }

		private void Awake()
		{
			instance = this;
			_canvasRectTransform = _canvas.GetComponent<RectTransform>();
		}

		public void Show(Vector3 from, Vector3 to, float delay = 1.0f)
		{
			Vector3 viewportPosition = _uiCamera.WorldToViewportPoint(from);
			// Viewport coordinates run from 0 to 1, so scaling by the canvas size and subtracting
			// half gives an offset from the canvas centre; e.g. on a 1080-wide canvas, viewport x
			// 0.75 gives 0.75*1080 - 540 = 270.
			_from = new Vector2(viewportPosition.x * _canvasRectTransform.sizeDelta.x -
 							 _canvasRectTransform.sizeDelta.x * 0.5f,
		                 viewportPosition.y * _canvasRectTransform.sizeDelta.y -
							 _canvasRectTransform.sizeDelta.y * 0.5f);

			viewportPosition = _uiCamera.WorldToViewportPoint(to);
			_to = new Vector2(viewportPosition.x * _canvasRectTransform.sizeDelta.x -
							  _canvasRectTransform.sizeDelta.x * 0.5f,
							  viewportPosition.y * _canvasRectTransform.sizeDelta.y -
							  _canvasRectTransform.sizeDelta.y * 0.5f);

			_delay = delay;
			_content.SetActive(true);

			StartCoroutine(CoShowAnimation());
		}

		public void Hide()
		{
			if (_playedAction != null)
			{
				_playedAction.End();
				_playedAction = null;
			}

			StopAllCoroutines();
			_content.SetActive(false);
		}

		private IEnumerator CoShowAnimation()
		{
			_playedAction = _aspectAction.PlayAction(_swipeAction, ZActionKey.from, _from, ZActionKey.to, _to, "duration", _delay);

			yield return this.WaitAction(_playedAction);

			_playedAction = null;

		}
	}
}
