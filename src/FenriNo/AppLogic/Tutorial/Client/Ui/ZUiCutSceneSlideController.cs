/*
 * A cut-scene slide whose Show and Hide coroutines play a configured action through the aspect
 * action and wait for it to finish. The page uses the index to put slides in order.
 */
using System.Collections;
using UnityEngine;
using FenriNo.Menu.Widgets;
using JalriNor.Logic.Actions;

namespace FenriNo.AppLogic.Tutorial.Client.Ui
{
	public class ZUiCutSceneSlideController : ZUiInteractableWidget
	{
		[SerializeField] private int _index = 0;

		[Space, Header("Actions")]
		[SerializeField] private ZAspectAction _aspectAction = null;
		[SerializeField] private ZAction _showAction = null;
		[SerializeField] private ZAction _hideAction = null;

		private ZAction _playingAction;

		public int index { get { return _index; } }

		public IEnumerator Show()
		{
			yield return TryPlayAction(_showAction);
		}

		public IEnumerator Hide()
		{
			yield return TryPlayAction(_hideAction);
		}

		#region privat methods

		private IEnumerator TryPlayAction(ZAction action)
		{
			// Ends an action that is still running before starting another, so a hide and a show
			// never play at the same time on one slide.
			if (_playingAction != null && _playingAction.isBegun)
			{
				_playingAction.End();
			}

			// If the aspect action or the requested action is missing, the coroutine ends at once
			// and nothing plays.
			if (_aspectAction != null && action != null)
			{
				_playingAction = _aspectAction.PlayAction(action);
				yield return this.WaitAction(_playingAction);
			}
		}

		#endregion
	}
}
