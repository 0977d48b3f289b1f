/*
 * Mission mechanics that count successful attacks on other players. The target comes from the
 * "count" parameter. Attaching registers this object for game-finished events and detaching
 * unregisters it. Each successful PvPOpponent, Retrive or Revenge game raises current by one, and
 * the base setter then raises progressChanged.
 */
using System;
using System.Collections.Generic;
using FenriNo.Gameplay.Common.Events;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.Settings.Gameplay;
using FenriNo.Skeleton.Messages.Ext;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionAttackOpponentMechanics : ZMissionBaseMechanics, 
		ZIEventHandler<ZGpEventGameFinished>
	{
		public ZMissionAttackOpponentMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher, Dictionary<string, object> parameters, int current) : 
			base(getProfileFunc, eventDispatcher, parameters, current)
		{
			// A missing "count" gives a target of 0; Convert.ToInt32 accepts a boxed number or a
			// numeric string from the parameter dictionary.
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
			// Assigns the starting progress again now that _count is set; the base constructor
			// assigned it before target had its value.
			this.current = current == 0 ? 0 : current;
		}

		#region implemented abstract members of ZMissionBaseMechanics

		public override int target
		{
			get { return _count; }
		}

		#endregion

		protected override void DoAttach()
		{
			_eventDispatcher.RegisterHandler<ZGpEventGameFinished>(this);
		}

		protected override void DoDetach()
		{
			_eventDispatcher.UnRegisterHandler<ZGpEventGameFinished>(this);
		}

		#region ZIMessageHandler<ZGpEventGameFinished> implementation

		public void Handle(ZGpEventGameFinished message)
		{
			if (message.gameplayModeSettings.type == ZGameplayModeType.PvPOpponent
				|| message.gameplayModeSettings.type == ZGameplayModeType.Retrive
				|| message.gameplayModeSettings.type == ZGameplayModeType.Revenge)
			{
				// Failed games in these modes add nothing, and there is no upper cap, so current
				// can go past target.
				if (message.isSuccessful) current++;
			}
		}

		#endregion

		#region private fields

		private int _count;

		#endregion
	}
}
