/*
 * A list row for one mission, filled by Setup from the mission id, its settings and its progress.
 * Setup stores whether progress has reached its target. That flag, together with interactability,
 * decides whether the claim button can be pressed, and DoSetInteraction keeps the same rule.
 * DoInit wires the claim button to publish a reward-claim command on the app-logic bus and the
 * help button to schedule the mission's help job.
 */
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Mission.Common.Profile;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.Common.Messaging;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Localization;

namespace FenriNo.AppLogic.Mission.Client.Ui
{
	/// <summary>
	/// One active mission: its description, its progress towards the target, and the claim button
	/// that asks the profile for the reward once the target is reached.
	/// </summary>
	public class ZUiMissionWidget : ZUiInteractableWidget
	{
		[SerializeField]
		private Text _descriptionText;
		[SerializeField]
		private Text _progressText;
		[SerializeField]
		private ZUiProgressBarWidget _progressBar;
		[SerializeField]
		private ZButton _claimButton;
		[SerializeField]
		private ZButton _helpButton;

		private string _missionId;
		private ZMissionSettings _settings;
		private bool _isCompleted;

		public ZButton claimButton
		{
			get { return _claimButton; }
		}

		public string missionId
		{
			get { return _missionId; }
		}

		/// <summary>
		/// Starts the mission's help, which points the arrow at what to press for it.
		/// </summary>
		public ZButton helpButton
		{
			get { return _helpButton; }
		}

		public ZMissionSettings settings
		{
			get { return _settings; }
		}

		protected override void DoInit()
		{
			_claimButton.onClickEnd.AddListener(OnClaimButtonClicked);
			_helpButton.onClickEnd.AddListener(OnHelpButtonClicked);
		}

		public void Setup(string missionId, ZMissionSettings settings, ZMissionProgress progress)
		{
			_missionId = missionId;
			_settings = settings;
			// Missing progress counts as not completed.
			_isCompleted = progress != null && progress.current >= progress.target;

			// Without settings, the raw mission id is shown as the description.
			_descriptionText.text = settings != null ? ZLocalization.String(settings.description) : missionId;
			// The shown count is capped at the target: 7 of 5 reads 5/5, and 3 of 5 reads 3/5.
			// Missing progress shows no text.
			_progressText.text = progress != null ? string.Format("{0}/{1}", Mathf.Min(progress.current, progress.target), progress.target) : string.Empty;
			// The bar value is current divided by target, so 3 of 5 gives 0.6. A zero target gives
			// 0 instead of dividing by zero.
			_progressBar.value = progress != null && progress.target > 0 ? (float)progress.current / progress.target : 0f;
			_claimButton.interactable = isInteractable && _isCompleted;
		}

		protected override void DoSetInteraction(bool value)
		{
			_claimButton.interactable = value && _isCompleted;
		}

		private void OnClaimButtonClicked()
		{
			// The completion flag is checked again, so a click never sends a claim for an
			// unfinished mission.
			if (!_isCompleted)
			{
				return;
			}

			ZCommandBus.GetBus(ZBusTag.appLogic).Publish(new ZProfileCmdMissionRewardClaim { missionId = _missionId });
		}

		private void OnHelpButtonClicked()
		{
			new ZJobMissionHelp(_missionId).Schedule(null);
		}
	}
}
