using System.Collections.Generic;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using JalriNor.Global;
using JalriNor.Skeleton;
using UnityEngine;

namespace FenriNo.AppLogic.Leaderboard.Client
{
	/// <summary>
	/// The leaderboard: one row per listed player in the server's order, the player's own row
	/// highlighted, and below them the player's own row again with its place (">limit." when the
	/// player is not in the list).
	/// </summary>
	public class ZUiLeaderboardPopupController : ZUiBaseWidget
	{
		/* Properties
		-------------------------------------*/
		[SerializeField] private ZUiLeaderboardUserInfoWidget _rowPrefab;
		[SerializeField] private Transform _rowsContainer;
		[SerializeField] private ZUiLeaderboardUserInfoWidget _currentUserRow;

		private readonly List<ZUiLeaderboardUserInfoWidget> _rows = new List<ZUiLeaderboardUserInfoWidget>();

		public IList<ZUiLeaderboardUserInfoWidget> rows
		{
			get { return _rows; }
		}

		/* Methods (public)
		-------------------------------------*/
		public void Setup(List<ZLeaderboardUserInfo> results, int limit, ZLeaderboardUserInfo currentUser)
		{
			foreach (var row in _rows)
			{
				Destroy(row.gameObject);
			}
			_rows.Clear();

			int currentUserPosition = 0;
			for (int i = 0; i < results.Count; i++)
			{
				bool isCurrentUser = currentUser != null && results[i].userId == currentUser.userId;
				if (isCurrentUser)
				{
					currentUserPosition = i + 1;
				}

				var row = Instantiate(_rowPrefab, _rowsContainer);
				row.gameObject.SetActive(true);
				row.Setup(i + 1, limit, results[i], isCurrentUser);
				_rows.Add(row);
			}

			_currentUserRow.Setup(currentUserPosition, limit, currentUser, true);
		}

		public void OnCloseButtonClicked()
		{
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZJobLeaderboardShow.leaderboardPopup);
		}
	}
}
