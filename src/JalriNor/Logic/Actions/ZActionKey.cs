/*
 * Shared context keys, so code that fills an action's context and code that reads it agree on the
 * same strings.
 */
namespace JalriNor.Logic.Actions
{
	/// <summary>
	/// Context keys that actions read their values from.
	/// </summary>
	public static class ZActionKey
	{
		/// <summary>
		/// ZUiResultKingWidget passes its own GameObject to its actions under this key.
		/// </summary>
		public const string target = "target";
		public const string from = "from";
		public const string to = "to";
		public const string duration = "duration";
		public const string position = "position";
		public const string visibility = "visibility";
		public const string activity = "activity";
		public const string delayToBegin = "delay_to_begin";
		public const string conditionParam = "condition_param";
		public const string orbUnwanted = "orb_unwanted";
	}
}
