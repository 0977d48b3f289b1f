/*
 * Collects analytics user properties into one dictionary. UpdateUserProperties reads the profile
 * manager and the profile analytics data and overwrites entries by key. GetUserProperties returns
 * that same dictionary instance, so callers see values only after UpdateUserProperties has run,
 * and they see every later update. Each getter falls back to a default (an empty string, false or
 * DateTime.MinValue) when its source isn't ready yet.
 */
using System.Collections.Generic;

using System;

using UnityEngine;
using JalriNor;

using FenriNo.Profile;
using JalriNor.Skeleton;
using FenriNo.Common;
using FenriNo.AppLogic.Analytics.Client;

namespace FenriNo.AppLogic.Profile.Client.Analytics
{
	public class ZAnalyticsUserPropertiesProviderProfile : MonoBehaviour, JalriNor.Global.ZIAnalyticsUserPropertiesProvider
	{
		Dictionary<string, object> _values = new Dictionary<string, object>();

		public void UpdateUserProperties() {

			// The date is read once so that the formatted date and the three cohort fields all
			// come from the same value.
			DateTime firstLaunchDate = GetFirstLaunchDate();

			_values["user_id"] = GetUserId();
			_values["user_name"] = GetUserName();
			_values["activation"] = GetActivation();
			_values["facebook_connected"] = GetFbConnected();

			// In a .NET custom format, "/" is the current culture's date separator. Without
			// analytics data the date is DateTime.MinValue, so the cohort year, month and day all
			// come out as 1.
			_values["first_launch_date"] = firstLaunchDate.ToString("MM/dd/yyyy");

			_values["install_cohort_year"] = firstLaunchDate.Year;
			_values["install_cohort_month"] = firstLaunchDate.Month;
			_values["install_cohort_day"] = firstLaunchDate.Day;
			_values["activation"] = GetActivation();
			_values["last_launch_data"] = GetLastLaunchData();
		}

		public Dictionary<string, object> GetUserProperties() {
			return _values;
		}

		string GetUserId() {
			string userId = string.Empty;

			if (ZNewGlob<ZProfileManager>.instance.isInited) {
				userId = ZNewGlob<ZProfileManager>.instance.profile.id;
			}

			return userId;
		}

		string GetUserName() {
			string userName = string.Empty;

			if (ZNewGlob<ZProfileManager>.instance.isInited) {
				userName = ZNewGlob<ZProfileManager>.instance.profile.user.name;
			}

			return userName;
		}

		bool GetActivation() {
			bool activation = false;

			// A null profileData means analytics data isn't loaded yet, so activation reports
			// false.
			if(ZNewGlob<ZProfileDataAnalyticsManager>.instance.profileData != null) {
				activation = ZNewGlob<ZProfileDataAnalyticsManager>.instance.profileData.isActivated;
			}

			return activation;
		}

		bool GetFbConnected() {
			bool connected = false;

			if (ZNewGlob<ZProfileManager>.instance.isInited) {
				// Connected means the Facebook user id in profileData.social is non-empty. It is
				// read only after the isInited check, like the other profile-manager values.
				connected = !string.IsNullOrEmpty(ZNewGlob<ZProfileManager>.instance.profileData.social.facebook.userId);
			}

			return connected;
		}

		DateTime GetFirstLaunchDate() {
			DateTime firstLaunchDate = DateTime.MinValue;

			if (ZNewGlob<ZProfileDataAnalyticsManager>.instance.profileData != null) {
				firstLaunchDate = ZNewGlob<ZProfileDataAnalyticsManager>.instance.profileData.firstLaunchDate;
			}

			return firstLaunchDate;
		}

		string GetLastLaunchData() {
			string lastLaunchDate = string.Empty;

			if (ZNewGlob<ZProfileDataAnalyticsManager>.instance.profileData != null) {
				lastLaunchDate = ZNewGlob<ZProfileDataAnalyticsManager>.instance.profileData.lastLaunchDate.ToString("MM/dd/yyyy");
			}

			return lastLaunchDate;
		}
	}
}
