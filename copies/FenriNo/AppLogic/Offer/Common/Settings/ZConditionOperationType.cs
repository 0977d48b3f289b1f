/*
 * Comparison operators for offer conditions, each member marked with ZLowerCaseEnumConverter.
 * Undefined is value 0, so an unset or default value reads as Undefined rather than Equal.
 */
namespace FenriNo.AppLogic.Offer.Common.Settings
{
	using JalriNor.Serialization.Converters;
	using Newtonsoft.Json;

	public enum ZConditionOperationType
	{
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Undefined,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Equal,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Greater,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		GreaterOrEqual,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		Less,
		[JsonConverter(typeof(ZLowerCaseEnumConverter))]
		LessOrEqual
	}
}
