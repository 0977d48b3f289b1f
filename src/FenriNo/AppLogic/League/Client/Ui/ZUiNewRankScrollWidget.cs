using System.Collections;
using FenriNo.Menu.Utils;
using JalriNor.Global;
using UnityEngine;
using UnityEngine.UI;

namespace FenriNo.AppLogic.League.Client.Ui
{
	/// <summary>
	/// The league table of the new-rank popup: one row per rank under the scroll's content, rank 1
	/// at the top. The player's place moves from the old rank to the new one while the table
	/// scrolls along with it.
	/// </summary>
	public class ZUiNewRankScrollWidget : ZUiBaseWidget
	{
		[SerializeField]
		private ScrollRect _scrollRect;

		[SerializeField]
		private Text _rankText;

		private Coroutine _animationCoroutine;

		/// <summary>
		/// Runs for duration seconds: the shown rank counts from rankOld to rankNew.
		/// </summary>
		public void StartAnimationNewRank(int rankOld, int rankNew, float duration)
		{
			if (_animationCoroutine != null)
			{
				StopCoroutine(_animationCoroutine);
			}

			_animationCoroutine = StartCoroutine(CoAnimate(rankOld, rankNew, duration));
		}

		/// <summary>
		/// The scroll position that shows the row of this rank: 1 for the top row, 0 for the last.
		/// </summary>
		private float GetScrollPosition(int rank)
		{
			int ranksCount = _scrollRect.content.childCount;
			if (ranksCount <= 1)
			{
				return 1f;
			}

			return 1f - Mathf.Clamp01((rank - 1) / (float)(ranksCount - 1));
		}

		private IEnumerator CoAnimate(int rankOld, int rankNew, float duration)
		{
			float from = GetScrollPosition(rankOld);
			float to = GetScrollPosition(rankNew);

			for (float time = 0f; time < duration; time += UnityEngine.Time.deltaTime)
			{
				float t = Mathf.Clamp01(time / duration);
				t = t * t * (3f - 2f * t);
				_scrollRect.verticalNormalizedPosition = Mathf.Lerp(from, to, t);
				_rankText.text = Mathf.RoundToInt(Mathf.Lerp(rankOld, rankNew, t)).GetString();
				yield return null;
			}

			_scrollRect.verticalNormalizedPosition = to;
			_rankText.text = rankNew.GetString();
			_animationCoroutine = null;
		}
	}
}
