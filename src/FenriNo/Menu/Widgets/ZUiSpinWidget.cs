/*
 * Spinner animation driven by a spin answer. Setup fills the chart and orb widgets, then Spin runs
 * CoSpin. CoSpin sends spin_started, rotates only when the answer is successful, plays a fail
 * sound on a loss, and always sends spin_completed with isWon. Hiding the widget stops the
 * rotation sound.
 */
namespace FenriNo.Menu.Widgets
{
	using UnityEngine;
	using UnityEngine.UI;
	using JalriNor.Global;
	using System;
	using System.Collections;
	using FenriNo.Common.Managers;
	using FenriNo.AppLogic.Ritual.Client.Ui;
	using Utils;
	using JalriNor.Logic.Actions;
	using JalriNor.Skeleton;
	using JalriNor.Model;
	using JalriNor.Localization;
	using FenriNo.Common.Jobs;
	
	public class ZUiSpinWidget : ZUiBaseWidget
	{
		[SerializeField] private ZAspectAction _aspectAction;
		[SerializeField] private ZAction _spinAction;
		[SerializeField] private int _spinTurns = 10;
		[SerializeField] private GameObject _respineContent;
		[SerializeField] private ZButton _respinButton;
		[SerializeField] private Text _gemsToSpin;
		[SerializeField] private Text _respinText;
		[SerializeField] private ZUiChartWidget _chartWidget;
		[SerializeField] private ZUiOrbWidget _orbWidget;
		[SerializeField] private float _spinDuration;

		private int _spinCost;

		public ZButton respinButton { get { return _respinButton; } }

		public int spinCost 
		{ 
			get
			{
				return _spinCost;
			}
			set
			{
				_spinCost = value;
				// A cost of zero or less shows the localized free text instead of a number.
				_gemsToSpin.text = _spinCost > 0 ? FenriNo.Menu.Utils.ZMenuUtils.GetString(_spinCost) : ZLocalization.String(ZShopTextKeys.freeCostKey);
			}
		}

		protected override void DoWillShow(object context)
		{
			_respineContent.SetActive(false);
			_respinText.text = ZLocalization.String("result_screen_respin_button_text");
		}

		protected override void DoWillHide()
		{
			base.DoWillHide();

			ZNewGlob<ZSfxManager>.instance.Stop("spinner_rotation", 0f);
		}

		public void Setup(float probability, int orbValue)
		{
			_orbWidget.value = orbValue;
			_chartWidget.value = probability;
		}

		public IEnumerator Spin(ZJobSpin.Ans ans)
		{
			yield return this.StartCoroutine(this.CoSpin(ans));
		}

		public void HideRespinContent()
		{
			_respineContent.SetActive(false);
		}

		public void ShowRespinContent()
		{
			_respineContent.SetActive(true);
		}

		private IEnumerator CoSpin(ZJobSpin.Ans ans)
		{
			this.SendEvent("spin_started");

			if(ans.isSuccessful)
			{
				ZNewGlob<ZSfxManager>.instance.Play("spinner_rotation");
				
				var angle = this.GetAngle(ans);

				// The target is the negated angle on z, passed together with the duration as
				// key-value pairs.
				var playedAction = _aspectAction.PlayAction(_spinAction, new object[] { ZActionKey.to, new Vector3(0.0f, 0.0f, -angle), "duration", _spinDuration });

				yield return this.WaitAction(playedAction);

				if(!ans.isWon)
				{
					ZNewGlob<ZSfxManager>.instance.Play("orb_steal_fail");
				}
			}

			this.SendEvent("spin_completed", "spin_result", ans.isWon);
		}

		private float GetAngle(ZJobSpin.Ans ans)
		{
			// A losing result is raised to at least 1.1 times the chart's minimum. For example,
			// 0.05 with minValue 0.1 becomes 0.11.
			var result = ans.isWon ? ans.result : Mathf.Max(ans.result, _chartWidget.minValue * 1.1f);

			// Scales the result to degrees, so 0.25 gives 45.
			var angle = result * 180.0f;

			// A random factor of 0 keeps the angle, and a factor of 1 mirrors it to 360 minus the
			// angle, so 45 may become 315.
			angle += 2.0f * (180.0f - angle) * ZRandomUtility.Range(0, 2);

			// Whole extra turns are added on top; with 10 turns, 315 becomes 3915.
			angle += _spinTurns * 360.0f;

			return angle;
		}
	}
}
