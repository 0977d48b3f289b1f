using System;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Shop.Common.Settings;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shop.Client
{
	/// <summary>
	/// The shop's running state: the sale that runs now (from the shop sales settings, by the
	/// synced server time) and how long it still runs. Shop widgets also run their polling
	/// coroutines on it, so they outlive a widget being hidden.
	/// </summary>
	public class ZShopManager : ZNewGlob<ZShopManager>
	{
		#region Properties

		/// <summary>
		/// The first sale whose time span holds the current time, or null when none runs (or no
		/// sales are set).
		/// </summary>
		public ZShopSalesSettings currentSalesSettings
		{
			get
			{
				var salesTable = ZSettingsManager.instance.GetSettings<ZShopSalesTableSettings>();
				if (salesTable == null)
				{
					return null;
				}

				var now = ZNewGlob<ZTimeManager>.instance.nowUtc;
				return salesTable.items.Find(x => x.startTime <= now && now < x.endTime);
			}
		}

		/// <summary>
		/// Time until the current sale ends; zero when no sale runs.
		/// </summary>
		public TimeSpan leftSalesTime
		{
			get
			{
				var sales = currentSalesSettings;
				return sales != null ? sales.endTime - ZNewGlob<ZTimeManager>.instance.nowUtc : TimeSpan.Zero;
			}
		}
		#endregion
	}
}
