/*
 * Plays one king's part in the fight result. Every public step goes through Play, which may start
 * a looping or one-shot animation on the animation widget and then run a ZAction through the
 * aspect action, with this widget's object as its target. Idle, Prepare, Win and Lose set only an
 * animation and end in the same frame. The action steps end only when their action has played.
 */
using System.Collections;
using FenriNo.Menu.Utils;
using JalriNor.Logic.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// A king of the fight result with his sword's power. Each step of the fight plays the king's
	/// animation and the move of that step, and ends when the move has played.
	/// </summary>
	public class ZUiResultKingWidget : ZUiInteractableWidget
	{
		[SerializeField]
		private Text _swordText;

		[SerializeField]
		private ZUiKingResultAnimationWidget _animationWidget;

		[Header("Actions")]
		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _showAction;

		[SerializeField]
		private ZAction _hideAction;

		[SerializeField]
		private ZAction _attackAction;

		[SerializeField]
		private ZAction _missAction;

		[SerializeField]
		private ZAction _dodgeAction;

		[SerializeField]
		private ZAction _damageAction;

		public void SetSword(int power)
		{
			_swordText.text = power.GetString();
		}

		/// <summary>
		/// Hides the base Show with new, so a call through a base-type reference runs the base
		/// method, not this one.
		/// </summary>
		public new IEnumerator Show()
		{
			// Marked visible before the show action and cleared only after the hide action, so the
			// widget counts as visible while either action plays.
			isVisible = true;
			yield return Play(_showAction, ZKingAnimationName.Undefined, false);
		}

		public new IEnumerator Hide()
		{
			yield return Play(_hideAction, ZKingAnimationName.Undefined, false);
			isVisible = false;
		}

		public IEnumerator Idle()
		{
			yield return Play(null, ZKingAnimationName.Idle, true);
		}

		/// <summary>
		/// Both kings eye each other while the spinner turns.
		/// </summary>
		public IEnumerator Prepare()
		{
			yield return Play(null, ZKingAnimationName.Look, true);
		}

		public IEnumerator Attack()
		{
			yield return Play(_attackAction, ZKingAnimationName.Undefined, false);
		}

		public IEnumerator Miss()
		{
			yield return Play(_missAction, ZKingAnimationName.Undefined, false);
		}

		public IEnumerator Dodge()
		{
			yield return Play(_dodgeAction, ZKingAnimationName.Undefined, false);
		}

		public IEnumerator Damage()
		{
			yield return Play(_damageAction, ZKingAnimationName.Undefined, false);
		}

		public IEnumerator Win()
		{
			yield return Play(null, ZKingAnimationName.Win, false);
		}

		public IEnumerator Lose()
		{
			yield return Play(null, ZKingAnimationName.Lose, false);
		}

		private IEnumerator Play(ZAction action, ZKingAnimationName animation, bool isLoop)
		{
			// Undefined means the animation widget is left playing whatever it already plays.
			if (animation != ZKingAnimationName.Undefined)
			{
				_animationWidget.PlayAnimation(animation, isLoop);
			}

			if (action != null)
			{
				// The action finds this widget's GameObject in its context under the "target" key.
				var playing = _aspectAction.PlayAction(action, ZActionKey.target, gameObject);
				// The step ends only when the action has played; when no action is given, Play
				// ends in the frame it started.
				yield return _aspectAction.WaitAction(playing);
			}
		}
	}
}
