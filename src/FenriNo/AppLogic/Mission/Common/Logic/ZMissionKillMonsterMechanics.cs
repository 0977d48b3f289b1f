/*
 * Counts destroyed room objects of one configured type toward a mission goal. The constructor
 * reads the goal from "count" and the type key from "monster_name", and keeps the saved current.
 * While attached to the gameplay dispatcher, each ZGpEventRoomObjectDestroyed is mapped to its key
 * through ZRoomObjectTypes. Current goes up by one when that key matches.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Gameplay.Common.Events;
using FenriNo.Gameplay.Common.Events.Room.Object;
using FenriNo.Settings.Gameplay.Dungeon;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public class ZMissionKillMonsterMechanics : ZMissionBaseMechanics, 
		ZIEventHandler<ZGpEventRoomObjectDestroyed>, ZIMessageHandler<ZGpEventRoomObjectDestroyed>
	{
		#region vars
		private string _objectKey;
		private int _count;
		#endregion


		#region properties
		public override int target
		{
			get
			{
				return _count;
			}
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionKillMonsterMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
			// An absent "monster_name" leaves the key empty, and Handle then treats every
			// destroyed object as a match.
			_objectKey = parameters.ContainsKey("monster_name") ? Convert.ToString(parameters["monster_name"]) : string.Empty;
			this.current = current == 0 ? 0 : current;
		}

		protected override void DoAttach()
		{
			if (_gameplayEventDispatcher != null)
				_gameplayEventDispatcher.RegisterHandler(this);
		}

		protected override void DoDetach()
		{
			if (_gameplayEventDispatcher != null)
				_gameplayEventDispatcher.UnRegisterHandler(this);
		}
		#endregion


		#region ZIEventHandler
		public void Handle(ZGpEventRoomObjectDestroyed message)
		{
			string key = ZRoomObjectTypes.GetKeyByType(message.objectType);

			// When a key is configured, it must equal the mapped key exactly, which is an ordinal,
			// case-sensitive string comparison.
			if (string.IsNullOrEmpty(_objectKey) || key == _objectKey)
			{
				++current;
			}
		}
		#endregion
	}
}
