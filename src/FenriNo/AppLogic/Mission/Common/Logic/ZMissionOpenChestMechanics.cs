/*
 * Tracks mission progress from chest events: the constructor reads the target and chest filter
 * from the mission parameters and restores saved progress, DoAttach and DoDetach add and remove
 * this object as a handler on the app logic dispatcher, and while attached Handle raises current
 * once per matching chest.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Chest.Common.Profile;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	/// <summary>
	/// Counts consumed chest rewards, either of the "chest_type" given or of any type when that
	/// parameter is absent or empty.
	/// </summary>
	public class ZMissionOpenChestMechanics : ZMissionBaseMechanics, 
		ZIEventHandler<ZProfileEventChestRewardsConsumed>, ZIMessageHandler<ZProfileEventChestRewardsConsumed>
	{
		#region vars
		private string _chestType;
		private int _count;
		#endregion


		#region properties
		public override int target
		{
			get
			{
				// The "count" parameter; a mission without it gets a target of 0.
				return _count;
			}
		}
		#endregion


		#region ZMissionBaseMechanics
		public ZMissionOpenChestMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, Dictionary<string, object> parameters, int current)
			: base(getProfileFunc, appLogicEventDispatcher, gameplayEventDispatcher, parameters, current)
		{
			_count = parameters.ContainsKey("count") ? Convert.ToInt32(parameters["count"]) : 0;
			// Convert.ToString keeps the type as text; a missing key leaves it empty, so every
			// chest counts.
			_chestType = parameters.ContainsKey("chest_type") ? Convert.ToString(parameters["chest_type"]) : string.Empty;
			this.current = current == 0 ? 0 : current;
		}

		protected override void DoAttach()
		{
			// With no app logic dispatcher nothing is registered, so progress stays at its
			// starting value.
			if (_appLogicEventDispatcher != null)
				_appLogicEventDispatcher.RegisterHandler(this);
		}

		protected override void DoDetach()
		{
			if (_appLogicEventDispatcher != null)
				_appLogicEventDispatcher.UnRegisterHandler(this);
		}
		#endregion


		#region ZIEventHandler
		public void Handle(ZProfileEventChestRewardsConsumed message)
		{
			// An empty chest type matches every chest.
			if (string.IsNullOrEmpty(_chestType) || message.chestType == _chestType)
			{
				// Each matching event adds exactly one, whatever the chest held.
				++current;
			}
		}
		#endregion
	}
}
