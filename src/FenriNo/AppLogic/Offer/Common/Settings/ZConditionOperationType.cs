using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Offer.Common.Settings
{
	/// <summary>
	/// Comparison applied when a condition checks a value against its threshold.
	/// </summary>
	public enum ZConditionOperationType
	{
		/// <summary>
		/// Default value, the one an unset field holds.
		/// </summary>
		Undefined,

		Equal,
		Greater,
		GreaterOrEqual,
		Less,
		LessOrEqual
	} // end of enum ZConditionOperationType
} // end of namespace
