/*
 * A popup listing defence results, one instantiated row per result. Each time it is about to show,
 * it blurs the lobby background frame and the shown screen. It then destroys the rows of the
 * previous showing and builds new rows from the defence manager's results. After it hides, it
 * removes the blurs it added. The close button sends an event and asks the UI manager to hide the
 * popup.
 */
using System.Collections.Generic;
using System.Linq;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Defence.Client.Ui
{
	/// <summary>
	/// The attacks on the player's dungeon, the latest first, one result row each with its
	/// revenge button. It blurs the lobby behind it while shown.
	/// </summary>
	public class ZUiDefencePopupController : ZUiBaseWidget
	{
		[SerializeField]
		private ZButton _closeButton;

		[SerializeField]
		private ZUiDefenceResultWidget _resultWidgetPrefab;

		[SerializeField]
		private Transform _resultsParent;

		private readonly List<ZUiDefenceResultWidget> _widgets = new List<ZUiDefenceResultWidget>();
		private readonly List<ZUiBaseWidget> _blurredWidgets = new List<ZUiBaseWidget>();

		public ZButton closeButton
		{
			get { return _closeButton; }
		}

		public IEnumerable<ZUiDefenceResultWidget> GetWidgets()
		{
			return _widgets;
		}

		protected override void DoWillShow(object context)
		{
			_blurredWidgets.Add(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
			_blurredWidgets.Add(ZNewGlob<ZUiManager>.instance.shownScreen);
			foreach (var widget in _blurredWidgets)
			{
				ZNewGlob<ZBlurManager>.instance.EnableBlur(widget);
			}

			foreach (var widget in _widgets)
			{
				// Rows from the previous showing are destroyed, so rows never pile up across
				// showings.
				Destroy(widget.gameObject);
			}
			_widgets.Clear();

			var results = ZNewGlob<ZDefenceManager>.instance.GetDefenceResults();
			// The results are walked in reverse, so results [a, b, c] give rows c, b, a.
			foreach (var result in results.AsEnumerable().Reverse())
			{
				var widget = Instantiate(_resultWidgetPrefab, _resultsParent);
				widget.gameObject.SetActive(true);
				widget.Setup(result);
				_widgets.Add(widget);
			}
		}

		protected override void DoDidHide()
		{
			foreach (var widget in _blurredWidgets)
			{
				ZNewGlob<ZBlurManager>.instance.DisableBlur(widget);
			}
			// Cleared so the next showing blurs whatever is shown at that time and the same widget
			// is never blurred twice.
			_blurredWidgets.Clear();
		}

		public void OnCloseButtonClicked()
		{
			this.SendEvent("defence_close_button_clicked");
			ZNewGlob<ZUiManager>.instance.TryHidePopup("defence_results_popup");
		}
	}
}
