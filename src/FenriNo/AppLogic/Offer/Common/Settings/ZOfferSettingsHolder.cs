using System;
using System.Collections.Generic;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
	/// <summary>
	/// The offers of one offer type (or of every type, under the key without a type).
	/// </summary>
	[Serializable]
	public class ZOfferSettingsHolder
	{
		public List<ZOfferSettings> items;

		public ZOfferSettingsHolder()
		{
			items = new List<ZOfferSettings>();
		}
	}
}
