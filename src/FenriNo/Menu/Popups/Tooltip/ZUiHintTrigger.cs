/*
 * Shows the hint popup once a pointer has been held down on this object for a set delay, and hides
 * it when the pointer is released or leaves. A press starts a coroutine that moves the state from
 * Hidden to WaitForShown, waits, and then asks the UI manager to show the hint popup. The popup
 * gets a context dictionary built from the serialized hint key, this object's RectTransform and
 * the alignment. Release or exit stops that coroutine and resets the state to Hidden.
 */
using JalriNor.Global;
using System;
using System.Collections;
using System.Collections.Generic;
using JalriNor.Skeleton;
using UnityEngine.EventSystems;
using UnityEngine;

namespace FenriNo.Menu.Popups.Tooltip
{
	public class ZUiHintTrigger : MonoBehaviour, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
	{
		public enum TriggerState
		{
			Hidden,
			WaitForShown,
			Shown
		}

		[SerializeField]
		[Range(0.0f, 10.0f)]
		private float _delayBeforeShowPopup = 0.1f;

		[SerializeField]
		private TextAnchor _align = TextAnchor.MiddleCenter;

		private TriggerState _state;

		[SerializeField]
		private string _tooltipType;

		private Coroutine _showCoroutine;
		
		public void OnPointerExit(PointerEventData eventData)
		{
			HideTooltip();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (_state == TriggerState.Hidden && _showCoroutine == null)
			{
				_showCoroutine = StartCoroutine(CoShowTooltip());
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			HideTooltip();
		}

		private IEnumerator CoShowTooltip()
		{
			_state = TriggerState.WaitForShown;

			yield return new WaitForSeconds(_delayBeforeShowPopup);
			if (_state == TriggerState.WaitForShown && !ZNewGlob<ZUiManager>.instance.IsPopupShown(ZUiPopupKey.hintPopup))
			{
				Dictionary<string, object> context = CreateShowContext();
				ZNewGlob<ZUiManager>.instance.ShowPopup(ZUiPopupKey.hintPopup, context);
				_state = TriggerState.Shown;
			}
		}

		private void HideTooltip()
		{
			if (_showCoroutine != null)
			{
				StopCoroutine(_showCoroutine);
				_showCoroutine = null;
			}
			
			// Only a popup this trigger opened is hidden, so releasing during the delay leaves
			// another trigger's open hint alone.
			if (_state == TriggerState.Shown)
			{
				ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.hintPopup);
			}
			
			_state = TriggerState.Hidden;
		}

		private Dictionary<string, object> CreateShowContext()
		{
			return new Dictionary<string, object> { { "hint", _tooltipType }, { "target", gameObject.GetComponent<RectTransform>() }, { "align", _align } };
		}
	}
}
