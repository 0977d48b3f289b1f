/*
 * Shows a localized hint next to a target rectangle. On show it reads the hint term, the target
 * RectTransform and the alignment from a context dictionary. When no hint id is known it falls
 * back to the term "Hint", then positions the content once; hiding only clears the visible flag.
 * Positioning first centres the content on the target, then shifts it by half of each rectangle's
 * size along the axes the alignment names.
 */
using JalriNor.Global;
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;

namespace FenriNo.Menu.Popups
{
	public class ZUiHintController : ZUiBaseWidget
	{
		[SerializeField]
		private Localize _messageLocalize;
		[SerializeField]
		private RectTransform _content;

		private TextAnchor _align;
		private bool _isVisible;
		private RectTransform _targetRect;
		private string _messageTerm;
		private string _hintId;

		protected override void DoWillShow(object context)
		{
			Dictionary<string, object> contextDictionary = context as Dictionary<string, object>;
			if (contextDictionary != null)
			{
				// When the context is not a dictionary, the values from the previous show are
				// kept; a dictionary missing any of the three keys throws.
				_hintId = contextDictionary["hint"] as string;

				_targetRect = contextDictionary["target"] as RectTransform;

				// Anything other than a TextAnchor defaults to MiddleCenter, which matches no case
				// in UpdatePosition and so leaves the hint centred on the target.
				_align = (contextDictionary["align"] != null && contextDictionary["align"] is TextAnchor) ? (TextAnchor)contextDictionary["align"] : TextAnchor.MiddleCenter;
			}

			_messageTerm = string.IsNullOrEmpty(_hintId) ? "Hint" : _hintId;
			_messageLocalize.Term = _messageTerm;
			_isVisible = true;
			UpdatePosition();
		}

		protected override void DoDidHide()
		{
			_isVisible = false;
		}

		private void UpdatePosition()
		{
			if (_isVisible)
			{
				_content.position = _targetRect.position;
				Rect contentRect = _content.rect;
				// Each shift is half the content plus half the target, so the two rectangles sit
				// side by side; e.g. content 200 wide and target 100 wide under MiddleLeft move
				// the centre 100 + 50 = 150 units left in local space.
				switch (_align)
				{
					case TextAnchor.MiddleLeft:
						_content.localPosition = new Vector3(_content.localPosition.x - contentRect.width / 2 - _targetRect.rect.width / 2, _content.localPosition.y, _content.localPosition.z);
						break;

					case TextAnchor.UpperLeft:
						_content.localPosition = new Vector3(_content.localPosition.x - contentRect.width / 2 - _targetRect.rect.width / 2, _content.localPosition.y + contentRect.height / 2 + _targetRect.rect.height / 2, _content.localPosition.z);
						break;

					case TextAnchor.LowerLeft:
						_content.localPosition = new Vector3(_content.localPosition.x - contentRect.width / 2 - _targetRect.rect.width / 2, _content.localPosition.y - contentRect.height / 2 - _targetRect.rect.height / 2, _content.localPosition.z);
						break;

					case TextAnchor.LowerCenter:
						_content.localPosition = new Vector3(_content.localPosition.x, _content.localPosition.y - contentRect.height / 2 - _targetRect.rect.height / 2, _content.localPosition.z);
						break;

					case TextAnchor.UpperCenter:
						_content.localPosition = new Vector3(_content.localPosition.x, _content.localPosition.y + contentRect.height / 2 + _targetRect.rect.height / 2, _content.localPosition.z);
						break;

					case TextAnchor.MiddleRight:
						_content.localPosition = new Vector3(_content.localPosition.x + contentRect.width / 2 + _targetRect.rect.width / 2, _content.localPosition.y, _content.localPosition.z);
						break;

					case TextAnchor.UpperRight:
						_content.localPosition = new Vector3(_content.localPosition.x + contentRect.width / 2 + _targetRect.rect.width / 2, _content.localPosition.y + contentRect.height / 2 + _targetRect.rect.height / 2, _content.localPosition.z);
						break;

					case TextAnchor.LowerRight:
						_content.localPosition = new Vector3(_content.localPosition.x + contentRect.width / 2 + _targetRect.rect.width / 2, _content.localPosition.y - contentRect.height / 2 - _targetRect.rect.height / 2, _content.localPosition.z);
						break;
				}
			}
		}
	}
}
