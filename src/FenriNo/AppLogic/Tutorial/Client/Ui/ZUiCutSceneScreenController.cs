/*
 * Plays cut-scene pages in array order. Before showing, every page is hidden and made
 * non-interactive. After showing, page 0 is activated and its allSlidesShown is handled. Each
 * completion retires that page and activates the next one. After the last page, endCallback runs,
 * or the lobby screen opens when no callback is set.
 */
using System;
using UnityEngine;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Tutorial.Client.Ui
{
	public class ZUiCutSceneScreenController : ZUiBaseWidget
	{
		private int _pageIndex = 0;
		[SerializeField] private ZUiCutScenePageController[] _pages = null;

		public Action endCallback { get; set; }

		public ZUiCutScenePageController currentPage
		{
			get
			{
				// An out-of-range index returns null. OnSlidesShown relies on this null to detect
				// that the last page is done.
				if (_pageIndex < 0 || _pageIndex >= _pages.Length)
				{
					return null;
				}

				return _pages[_pageIndex];
			}
		}

		#region ZUiBaseWidget

		protected override void DoWillShow(object context)
		{
			Array.ForEach(_pages, page =>
			{
				page.isVisible = false;
				page.isInteractable = false;
			});
		}

		protected override void DoDidShow(object context)
		{
			_pageIndex = 0;
			currentPage.isInteractable = true;
			currentPage.isVisible = true;

			currentPage.allSlidesShown += OnSlidesShown;
		}

		#endregion

		#region private methods

		private void OnSlidesShown(ZUiCutScenePageController owner)
		{
			// Unsubscribes first, because a finished page raises the event again on further clicks
			// and would otherwise advance the screen twice.
			owner.allSlidesShown -= OnSlidesShown;
			owner.isInteractable = false;
			owner.isVisible = false;

			_pageIndex++;

			if (currentPage != null)
			{
				currentPage.isInteractable = true;
				currentPage.isVisible = true;
				currentPage.allSlidesShown += OnSlidesShown;
			}
			else
			{
				// With no callback set, the screen falls back to opening "lobby_screen".
				if (endCallback != null)
				{
					endCallback();
				}
				else
				{
					ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen");
				}
			}
		}

		#endregion
	}
}
