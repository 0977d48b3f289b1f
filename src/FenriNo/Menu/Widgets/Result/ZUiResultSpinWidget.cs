using System.Collections;
using FenriNo.Common.Jobs;
using FenriNo.Menu.Utils;
using JalriNor.Logic.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.Menu.Widgets.Result
{
	/// <summary>
	/// The spinner of a fight result: both kings' names and swords, the winning share of the wheel
	/// (the orb probability) and the arrow that stops where the spin answered. After a lost spin
	/// it offers a respin for gems.
	/// </summary>
	public class ZUiResultSpinWidget : ZUiInteractableWidget
	{
		[SerializeField]
		private Text _playerNameText;

		[SerializeField]
		private Text _playerPowerText;

		[SerializeField]
		private Text _opponentNameText;

		[SerializeField]
		private Text _opponentPowerText;

		[SerializeField]
		private Text _chanceText;

		[SerializeField]
		private Image _winSectorImage;

		[SerializeField]
		private RectTransform _arrow;

		[SerializeField]
		private GameObject _respinContent;

		[SerializeField]
		private Text _spinCostText;

		[SerializeField]
		private ZButton _respinButton;

		[Header("Actions")]
		[SerializeField]
		private ZAspectAction _aspectAction;

		[SerializeField]
		private ZAction _showAction;

		[SerializeField]
		private ZAction _hideAction;

		[SerializeField]
		private ZAction _spinAction;

		private int _spinCost;

		public ZButton respinButton
		{
			get { return _respinButton; }
		}

		/// <summary>
		/// Gems the next respin costs.
		/// </summary>
		public int spinCost
		{
			get { return _spinCost; }
			set
			{
				_spinCost = value;
				_spinCostText.text = value.GetString();
			}
		}

		public void Setup(string playerName, int playerPower, string opponentName, int opponentPower, float orbProbability)
		{
			_playerNameText.text = playerName;
			_playerPowerText.text = playerPower.GetString();
			_opponentNameText.text = opponentName;
			_opponentPowerText.text = opponentPower.GetString();
			_chanceText.text = string.Format("{0}%", Mathf.RoundToInt(orbProbability * 100f));
			_winSectorImage.fillAmount = orbProbability;

			HideRespinContent();
		}

		public new IEnumerator Show()
		{
			isVisible = true;
			yield return PlayAndWait(_showAction, gameObject, null);
		}

		public new IEnumerator Hide()
		{
			yield return PlayAndWait(_hideAction, gameObject, null);
			isVisible = false;
		}

		/// <summary>
		/// Turns the arrow to the answer's point of the wheel (0 to 1 around it).
		/// </summary>
		public IEnumerator Spin(ZJobSpin.Ans spinAns)
		{
			yield return PlayAndWait(_spinAction, _arrow.gameObject, spinAns.result);
			_arrow.localRotation = Quaternion.Euler(0f, 0f, -360f * spinAns.result);
		}

		public void ShowRespinContent()
		{
			_respinContent.SetActive(true);
			_respinButton.interactable = true;
		}

		/// <summary>
		/// Hides the offer and forgets who listened to the respin button.
		/// </summary>
		public void HideRespinContent()
		{
			_respinContent.SetActive(false);
			_respinButton.onClickEnd.RemoveAllListeners();
		}

		protected override void DoSetInteraction(bool value)
		{
			_respinButton.interactable = value;
		}

		private IEnumerator PlayAndWait(ZAction action, GameObject target, object to)
		{
			if (action != null)
			{
				var playing = to == null
					? _aspectAction.PlayAction(action, ZActionKey.target, target)
					: _aspectAction.PlayAction(action, ZActionKey.target, target, ZActionKey.to, to);
				yield return _aspectAction.WaitAction(playing);
			}
		}
	}
}
