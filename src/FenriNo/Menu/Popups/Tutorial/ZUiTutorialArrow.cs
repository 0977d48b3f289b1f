/*
 * Shows a tutorial arrow that follows a target RectTransform every frame while shown. Show records
 * the target and rotation and starts a coroutine that applies the rotation, waits one frame,
 * activates the content and plays the after-show action. TryHide stops that coroutine, ends the
 * action if it has begun, deactivates the content and clears the target. Update and CoShow rely on
 * DoLoad having cached the arrow's RectTransform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups.Tutorial
{
	public class ZUiTutorialArrow : ZNewGlob<ZUiTutorialArrow>
	{
		[SerializeField]
		private GameObject _content;

		[SerializeField]
		private GameObject _arrowGameObject;

		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _actionAfterShow;

		private ZAction _playingAction;

		private Coroutine _showCoroutine;

		private RectTransform _target;
		private float _rotation;
		private RectTransform _arrowRectTransform;

		private bool _isShown;

		protected override void DoLoad()
		{
			_arrowRectTransform = _arrowGameObject.GetComponent<RectTransform>();
		}

		private void Update()
		{
			if (_isShown)
			{
				// Copies the target's world position each frame, so a moving target keeps the
				// arrow on it.
				_arrowRectTransform.position = _target.position;
			}
		}

		public void Show(RectTransform target, float rotation = 0f)
		{
			_isShown = true;

			_target = target;
			_rotation = rotation;

			_showCoroutine = StartCoroutine(CoShow());
		}

		public bool IsShown()
		{
			return _isShown;
		}

		public void TryHide()
		{
			if (_isShown)
			{
				if (_showCoroutine != null)
				{
					StopCoroutine(_showCoroutine);
					_showCoroutine = null;
				}

				if (_playingAction != null && _playingAction.isBegun)
				{
					_playingAction.TryEnd();
					_playingAction = null;
				}

				_content.SetActive(false);

				_isShown = false;

				_target = null;
			}
		}

		private IEnumerator CoShow()
		{

			_arrowRectTransform.rotation = Quaternion.Euler(0.0f, 0.0f, _rotation);

			yield return null;

			_content.SetActive(true);

			_playingAction = _aspectAction.PlayAction(_actionAfterShow);
		}
	}
}
