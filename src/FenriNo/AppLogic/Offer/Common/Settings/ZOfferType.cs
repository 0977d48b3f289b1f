using System;

using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
	[System.Serializable]
	public enum ZOfferType
	{
		/// <summary>
		/// Default value, the one an unset field holds.
		/// </summary>
		Undefined,

		TimeLimited, 		// Specific time period: start and finish date
		/// <summary>
		/// Offer that can be used once, with no time period.
		/// </summary>
		OneTime,
		SingleTimeLimited,	// Specific time period used only once 
		Lightning,
		Story

	} // end of enum ZOfferType
} // end of namespace
