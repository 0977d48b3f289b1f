using System;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// Keeps the player's answer to the rating prompt in the saved settings (keys of ZRateUsKeys):
	/// rated, skipped for good, or postponed by the "rateus" config's postponing_days. Rate opens
	/// the app's page in the platform's store (the app ids come from the same config).
	/// </summary>
	public class ZRateUsCore : ZIRateUsCore
	{
		public const string configName = "rateus";

		public bool isRated
		{
			get { return ZPlayerPrefs.GetInt(ZRateUsKeys.isRated, 0) == 1; }
		}

		public bool isRatePostponed
		{
			get { return ZPlayerPrefs.GetInt(ZRateUsKeys.isPostponed, 0) == 1; }
		}

		public bool isRateSkiped
		{
			get { return ZPlayerPrefs.GetInt(ZRateUsKeys.isSkipped, 0) == 1; }
		}

		public void Rate()
		{
			ZSection config = ZNewGlob<ZConfigManager>.instance.GetConfig(configName);
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Application.OpenURL("itms-apps://itunes.apple.com/app/id" + config.GetValue<string>(ZRateUsKeys.iOsAppId));
			}
			else
			{
				Application.OpenURL("market://details?id=" + config.GetValue<string>(ZRateUsKeys.androidAppId));
			}
			ZPlayerPrefs.SetInt(ZRateUsKeys.isRated, 1);
			ZPlayerPrefs.Save();
		}

		public void Skip()
		{
			ZPlayerPrefs.SetInt(ZRateUsKeys.isSkipped, 1);
			ZPlayerPrefs.Save();
		}

		/// <summary>
		/// Asks again postponing_days from today (UTC days since 0001-01-01).
		/// </summary>
		public void Postpone()
		{
			int days = ZNewGlob<ZConfigManager>.instance.GetConfig(configName).GetValue<int>(ZRateUsKeys.postponingDays);
			ZPlayerPrefs.SetInt(ZRateUsKeys.isPostponed, 1);
			ZPlayerPrefs.SetInt(ZRateUsKeys.dayPostponedTo, Today() + days);
			ZPlayerPrefs.Save();
		}

		/// <summary>
		/// Whether the prompt may be shown now: never once rated or skipped, and while postponed
		/// only from the day it was postponed to (which ends the postponing).
		/// </summary>
		public bool TryShowRateAlert()
		{
			if (isRated || isRateSkiped)
			{
				return false;
			}
			if (isRatePostponed)
			{
				if (Today() < ZPlayerPrefs.GetInt(ZRateUsKeys.dayPostponedTo, 0))
				{
					return false;
				}
				ZPlayerPrefs.SetInt(ZRateUsKeys.isPostponed, 0);
				ZPlayerPrefs.Save();
			}
			return true;
		}

		private static int Today()
		{
			return (int) (ZNewGlob<ZTimeManager>.instance.nowUtc.Date - DateTime.MinValue).TotalDays;
		}
	}
}
