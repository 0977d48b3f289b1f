using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shop.Client.Ui;
using FenriNo.AppLogic.Shop.Common.Settings;
using FenriNo.Menu.Utils;
using FenriNo.Menu.Widgets;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.Menu.Popups
{
	/// <summary>
	/// The shop: its tabs of items (from the shop items settings), the tab buttons, the sale timer
	/// and the close button. Shown with a tab name as context ("gem", "gold", "chip" …: the reward
	/// name of the items on that tab) it opens on that tab, otherwise on the tab shown last.
	/// </summary>
	public class ZUiShopPopupController : ZUiInteractableWidget
	{
		#region Fields

		[SerializeField] private List<ZUiShopPopupTabWidget> _tabs = new List<ZUiShopPopupTabWidget>();

		[SerializeField] private List<ZUiShopPopupTabButtonWidget> _tabButtons = new List<ZUiShopPopupTabButtonWidget>();

		[SerializeField] private ZUiShopSalesTimerWidget _salesTimerWidget;

		[SerializeField] private ZButton _closeButton;

		[SerializeField] private GameObject _content;

		private int _activeTabIndex = -1;
		#endregion

		#region Properties

		/// <summary>
		/// The index of the tab shown, -1 before any tab was selected.
		/// </summary>
		public int activeTabIndex
		{
			get { return _activeTabIndex; }
		}

		/// <summary>
		/// The popup's content object, where bought consumables fly to when no item widget matches.
		/// </summary>
		public GameObject content
		{
			get { return _content; }
		}
		#endregion

		#region Methods

		protected override void DoInit()
		{
			_closeButton.onClickEnd.AddListener(OnCloseButtonClicked);

			foreach (var tabButton in _tabButtons)
			{
				tabButton.Setup(_tabs.Find(x => x.index == tabButton.index));
				tabButton.onClick += OnTabButtonClicked;
			}
		}

		protected override void DoWillShow(object context)
		{
			var tableSettings = ZSettingsManager.instance.GetSettings<ZShopItemTableSettings>();
			foreach (var tab in _tabs)
			{
				tab.Init();
				tab.ApplySettings(tableSettings);
			}

			var tabName = context as string;
			var tabIndex = string.IsNullOrEmpty(tabName) ? -1 : GetTabIndex(tabName);
			if (tabIndex == -1)
			{
				tabIndex = _activeTabIndex != -1 ? _activeTabIndex : (_tabs.Count > 0 ? _tabs[0].index : -1);
			}
			SetActiveTab(tabIndex);

			_salesTimerWidget.Show();
		}

		protected override void DoWillHide()
		{
			_salesTimerWidget.Hide();
		}

		protected override void DoSetInteraction(bool value)
		{
			_closeButton.interactable = value;
			_tabs.ForEach(x => x.isInteractable = value);
			_tabButtons.ForEach(x => x.isInteractable = value);
		}

		/// <summary>
		/// Shows the tab of the items whose reward has that name and answers its index; -1 (and
		/// nothing changes) when no tab holds such items.
		/// </summary>
		public int SelectTab(string tabName)
		{
			var tabIndex = GetTabIndex(tabName);
			if (tabIndex != -1)
			{
				SetActiveTab(tabIndex);
			}
			return tabIndex;
		}

		/// <summary>
		/// The first item widget, over all tabs, that matches; null when none does.
		/// </summary>
		public ZUiShopItemWidget GetShopItemWidget(Func<ZUiShopItemWidget, bool> func)
		{
			return _tabs.Select(x => x.GetShopItemWidget(func)).FirstOrDefault(x => x != null);
		}

		public void OnCloseButtonClicked()
		{
			this.SendEvent("shop_back_button_clicked");
			ZNewGlob<ZUiManager>.instance.TryHidePopup(ZUiPopupKey.shopPopup);
		}

		private void OnTabButtonClicked(ZUiShopPopupTabButtonWidget tabButton)
		{
			SetActiveTab(tabButton.index);
		}

		/// <summary>
		/// The tab of the first shop item whose reward is named tabName, if the popup has that tab.
		/// </summary>
		private int GetTabIndex(string tabName)
		{
			var tableSettings = ZSettingsManager.instance.GetSettings<ZShopItemTableSettings>();
			var item = tableSettings == null ? null : tableSettings.items.Find(x => ZRewardSettingsFactory.GetName(x.reward) == tabName);
			return item != null && _tabs.Exists(x => x.index == item.tab) ? item.tab : -1;
		}

		private void SetActiveTab(int tabIndex)
		{
			_activeTabIndex = tabIndex;
			foreach (var tabButton in _tabButtons)
			{
				tabButton.isHighlighted = tabButton.index == tabIndex;
			}
			foreach (var tab in _tabs)
			{
				tab.isVisible = tab.index == tabIndex;
			}
		}
		#endregion
	}
}
