/*
 * Declares the serializable commands that ask the profile to earn or spend chips, gems, gold, keys
 * and power-ups, to update keys, or to raise the key limit. Each derives from ZProfileCmd and
 * holds only public fields. The client earn jobs fill and publish the gems, gold, keys and
 * power-up earn commands.
 */
namespace FenriNo.AppLogic.Consumables.Common.Profile
{
	using System;
	using System.Collections.Generic;
	using FenriNo.Common.Settings.Gameplay.PowerUp;
	using FenriNo.AppLogic.Profile.Common;

	/// <summary>
	/// Chip commands name their target by upgradableObjectKey. The earn command uses count and the
	/// spend command uses value.
	/// </summary>
	[Serializable]
	public class ZProfileCmdTryEarnChips : ZProfileCmd
	{
		public string upgradableObjectKey;
		public int count;
	}

	[Serializable]
	public class ZProfileCmdTrySpendChips : ZProfileCmd
	{
		public string upgradableObjectKey;
		public int value;
	}

	[Serializable]
	public class ZProfileCmdTryEarnGems : ZProfileCmd
	{
		public int value;
		public string source;
		public Dictionary<string, object> context;

		/// <summary>
		/// Starts with an empty context. The earn-gems job replaces it with its own copy, which is
		/// null when the job was given no context.
		/// </summary>
		public ZProfileCmdTryEarnGems()
		{
			context = new Dictionary<string, object>();
		}
	}

	[Serializable]
	public class ZProfileCmdTrySpendGems : ZProfileCmd
	{
		public int value;
		public string destination;
		public Dictionary<string, object> context;

		/// <summary>
		/// Spend commands name a destination instead of a source, and also start with an empty
		/// context.
		/// </summary>
		public ZProfileCmdTrySpendGems()
		{
			context = new Dictionary<string, object>();
		}
	}

	[Serializable]
	public class ZProfileCmdTryEarnGold : ZProfileCmd
	{
		public int value;
		public string source;
		public Dictionary<string, object> context;

		public ZProfileCmdTryEarnGold()
		{
			context = new Dictionary<string, object>();
		}
	}

	[Serializable]
	public class ZProfileCmdTrySpendGold : ZProfileCmd
	{
		public int value;
		public string destination;
		public Dictionary<string, object> context;

		public ZProfileCmdTrySpendGold()
		{
			context = new Dictionary<string, object>();
		}
	}

	/// <summary>
	/// Carries no fields, so the command type alone is the request.
	/// </summary>
	[Serializable]
	public class ZProfileCmdKeysUpdate : ZProfileCmd
	{
	}

	[Serializable]
	public class ZProfileCmdTryEarnKeys : ZProfileCmd
	{
		public int value;
		public string source;
		public Dictionary<string, object> context;

		public ZProfileCmdTryEarnKeys()
		{
			context = new Dictionary<string, object>();
		}
	}

	/// <summary>
	/// Sends only an amount in value, with no source or context.
	/// </summary>
	[Serializable]
	public class ZProfileCmdTryIncreaseMaxKeysLimit : ZProfileCmd
	{
		public int value;
	}

	[Serializable]
	public class ZProfileCmdTrySpendKeys : ZProfileCmd
	{
		public int value;
		public string destination;
		public Dictionary<string, object> context;

		public ZProfileCmdTrySpendKeys()
		{
			context = new Dictionary<string, object>();
		}
	}

	/// <summary>
	/// Power-up commands identify the stock by type and carry a count, with no source or context.
	/// </summary>
	[Serializable]
	public class ZProfileCmdTryEarnPowerUp : ZProfileCmd
	{
		public ZGpPowerUpType powerUpType;
		public int count;
	}

	[Serializable]
	public class ZProfileCmdTrySpendPowerUp : ZProfileCmd
	{
		public ZGpPowerUpType powerUpType;
		public int count;
	}
}
