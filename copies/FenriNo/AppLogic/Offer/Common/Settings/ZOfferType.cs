/*
 * Kinds of offer, each member marked with ZLowerCaseEnumConverter. Undefined is value 0 and so is
 * the default.
 */
namespace FenriNo.AppLogic.Offer.Common.Settings
{
	using System;
	using JalriNor.Serialization.Converters;
	using Newtonsoft.Json;

	[Serializable]
	public enum ZOfferType
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Undefined,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		TimeLimited,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		OneTime
	}
}
