/*
 * Declares the serializable events the profile raises after a consumables command. A change event
 * reports success, and a failed event carries an error string. The earn jobs wait for these pairs
 * and copy error into their answer.
 */
namespace FenriNo.AppLogic.Consumables.Common.Profile
{
	using System;
	using System.Collections.Generic;
	using FenriNo.Common.Settings.Gameplay.PowerUp;
	using FenriNo.AppLogic.Profile.Common;

	[Serializable]
	public class ZProfileEventChipsChanged : ZProfileEvent
	{
		public string targetObjectType;
		public int oldValue;
		public int newValue;
	}

	[Serializable]
	public class ZProfileEventChipsChangeFailed : ZProfileEvent
	{
		public string upgradableObjectKey;
		public string error;
	}

	/// <summary>
	/// Shared base for gems, gold and keys changes. It carries the signed change in delta, an
	/// initiator, and a context that starts empty.
	/// </summary>
	[Serializable]
	public abstract class ZProfileEventConsumablesChanged : ZProfileEvent
	{
		public int delta;
		public string initiator;
		public Dictionary<string, object> context;

		protected ZProfileEventConsumablesChanged()
		{
			context = new Dictionary<string, object>();
		}
	}

	[Serializable]
	public class ZProfileEventGemsChanged : ZProfileEventConsumablesChanged
	{
	}

	[Serializable]
	public class ZProfileEventGemsChangeFailed : ZProfileEvent
	{
		public string error;
	}

	[Serializable]
	public class ZProfileEventGoldChanged : ZProfileEventConsumablesChanged
	{
	}

	[Serializable]
	public class ZProfileEventGoldChangeFailed : ZProfileEvent
	{
		public string error;
	}

	/// <summary>
	/// Keys changes also report keyUsedLastTime.
	/// </summary>
	[Serializable]
	public class ZProfileEventKeysChanged : ZProfileEventConsumablesChanged
	{
		public DateTime keyUsedLastTime;
	}

	[Serializable]
	public class ZProfileEventKeysChangeFailed : ZProfileEvent
	{
		public string error;
	}

	/// <summary>
	/// Reports the key limit before and after a change.
	/// </summary>
	[Serializable]
	public class ZProfileEventKeysMaxLimitChanged : ZProfileEvent
	{
		public int oldValue;
		public int newValue;
	}

	/// <summary>
	/// Power-up and chip changes report old and new values instead of a delta, and do not derive
	/// from the shared base.
	/// </summary>
	[Serializable]
	public class ZProfileEventPowerUpChanged : ZProfileEvent
	{
		public ZGpPowerUpType powerUpType;
		public int oldValue;
		public int newValue;
	}

	[Serializable]
	public class ZProfileEventPowerUpChangeFailed : ZProfileEvent
	{
		public string error;
	}
}
