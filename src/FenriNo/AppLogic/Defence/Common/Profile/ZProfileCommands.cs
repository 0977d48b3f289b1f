/*
 * Declares the serializable commands for the defence part of the profile. They record a dungeon
 * attack, add and sell maps, move maps between sealed, unsealing and unsealed slots, unlock slots,
 * show a special dialog, and start, cancel, update or shorten unsealing. Each holds only public
 * fields, and many hold none.
 */
namespace FenriNo.AppLogic.Defence.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Defence.Common.Settings;
	using FenriNo.AppLogic.Time.Common.Profile;
	using FenriNo.AppLogic.Profile.Common;

	/// <summary>
	/// Pairs the attack's time with its result record.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceDungeonAttack : ZProfileCmd
	{
		public DateTime time;
		public ZProfileDataDefenceDungeonResult result;
	}

	/// <summary>
	/// Map add and sell commands carry the base map settings they act on.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceMapAdd : ZProfileCmd
	{
		public ZDefenceMapBaseSettings map;
	}

	[Serializable]
	public class ZProfileCmdDefenceMapSell : ZProfileCmd
	{
		public ZDefenceMapBaseSettings map;
	}

	/// <summary>
	/// A command with no fields asks for an update or action on the profile's current state, and
	/// its type alone says which.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceMapsSealedUpdate : ZProfileCmd
	{
	}

	[Serializable]
	public class ZProfileCmdDefenceSpecialDialogShow : ZProfileCmd
	{
	}

	[Serializable]
	public class ZProfileCmdDefenceUnsealedSlotsUpdate : ZProfileCmd
	{
	}

	[Serializable]
	public class ZProfileCmdDefenceUnsealingSlotUpdate : ZProfileCmd
	{
	}

	/// <summary>
	/// Sealed-map commands carry the sealed map settings they act on.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceMapSealedSet : ZProfileCmd
	{
		public ZDefenceMapSealedSettings map;
	}

	[Serializable]
	public class ZProfileCmdDefenceMapSealedSetToUnseal : ZProfileCmd
	{
		public ZDefenceMapSealedSettings map;
	}

	[Serializable]
	public class ZProfileCmdDefenceMapSealedUnset : ZProfileCmd
	{
		public ZDefenceMapSealedSettings map;
	}

	/// <summary>
	/// Unsealed-map commands give both the slot index and the map that occupies that slot.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceMapUnsealedSet : ZProfileCmd
	{
		public int slotIndex;
		public ZDefenceMapUnsealedSettings unsealedMap;
	}

	[Serializable]
	public class ZProfileCmdDefenceMapUnsealedUnset : ZProfileCmd
	{
		public int slotIndex;
		public ZDefenceMapUnsealedSettings unsealedMap;
	}

	[Serializable]
	public class ZProfileCmdDefenceMapUnsetFromUnsealing : ZProfileCmd
	{
		public ZDefenceMapBaseSettings map;
	}

	/// <summary>
	/// Names the slot to unlock only by its index.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceMapUnsealedSlotUnlock : ZProfileCmd
	{
		public int slotIndex;
	}

	[Serializable]
	public class ZProfileCmdDefenceUnsealingCancel : ZProfileCmd
	{
	}

	[Serializable]
	public class ZProfileCmdDefenceUnsealingStart : ZProfileCmd
	{
	}

	/// <summary>
	/// Derives from ZProfileCmdTimeReduce, so its data comes from that base, and it adds no fields
	/// of its own.
	/// </summary>
	[Serializable]
	public class ZProfileCmdDefenceUnsealingTimeReduce : ZProfileCmdTimeReduce
	{
	}

	[Serializable]
	public class ZProfileCmdDefenceUnsealingUpdate : ZProfileCmd
	{
	}
}
