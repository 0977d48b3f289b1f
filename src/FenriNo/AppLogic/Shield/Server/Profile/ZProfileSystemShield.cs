using System;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Shield.Common.Profile;
using FenriNo.Skeleton.Commands;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Shield.Server.Profile
{
	/// <summary>
	/// Owns the shield end time that protects the player's dungeon from attacks. Every command
	/// answers with the shield-updated event carrying the end time after it.
	/// </summary>
	public class ZProfileSystemShield : ZProfileSystemT<ZProfileData>,
		ZICommandHandler<ZProfileCmdShieldUpdate>,
		ZICommandHandler<ZProfileCmdShieldIncreaseTime>,
		ZICommandHandler<ZProfileCmdShieldRemove>
	{
		protected override void DoSetup()
		{
			if (_commandDispatcher != null)
			{
				_commandDispatcher.RegisterHandler<ZProfileCmdShieldUpdate>(this);
				_commandDispatcher.RegisterHandler<ZProfileCmdShieldIncreaseTime>(this);
				_commandDispatcher.RegisterHandler<ZProfileCmdShieldRemove>(this);
			}
		}

		protected override void DoCleanup()
		{
			if (_commandDispatcher != null)
			{
				_commandDispatcher.UnRegisterHandler<ZProfileCmdShieldUpdate>(this);
				_commandDispatcher.UnRegisterHandler<ZProfileCmdShieldIncreaseTime>(this);
				_commandDispatcher.UnRegisterHandler<ZProfileCmdShieldRemove>(this);
			}
		}

		public void Handle(ZProfileCmdShieldUpdate message)
		{
			PublishEvents(new ZProfileEventShieldUpdated { endTime = _dataProvider.data.shield.endTime });
		}

		/// <summary>
		/// A running shield is lengthened from its end; an expired one starts again from now.
		/// </summary>
		public void Handle(ZProfileCmdShieldIncreaseTime message)
		{
			var shield = _dataProvider.data.shield;
			var now = ZNewGlob<ZTimeManager>.instance.nowUtc;
			var from = shield.endTime > now ? shield.endTime : now;
			shield.endTime = from + message.value;
			PublishEvents(new ZProfileEventShieldUpdated { endTime = shield.endTime });
		}

		/// <summary>
		/// Ends a running shield now; an expired one is left as it is.
		/// </summary>
		public void Handle(ZProfileCmdShieldRemove message)
		{
			var shield = _dataProvider.data.shield;
			var now = ZNewGlob<ZTimeManager>.instance.nowUtc;
			if (shield.endTime > now)
			{
				shield.endTime = now;
			}
			PublishEvents(new ZProfileEventShieldUpdated { endTime = shield.endTime });
		}
	}
}
