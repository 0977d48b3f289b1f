/*
 * Base for mission progress trackers: it holds the profile accessor, the event dispatcher and the
 * parameter dictionary, and keeps a current count whose setter raises progressChanged with both
 * current and target. Attach stores the holder, runs the subclass hook DoAttach and then sets
 * isAttached. Detach runs DoDetach and then clears isAttached. Subclasses supply target and
 * subscribe to events in the hooks.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
	public abstract class ZMissionBaseMechanics : ZIAttachable<ZMission>
	{
		protected Func<ZProfileData> _getProfileFunc;
		protected ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _eventDispatcher;
		protected Dictionary<string, object> _parameters;
		
		private int _current;
		
		protected ZMissionBaseMechanics(Func<ZProfileData> getProfileFunc, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> eventDispatcher, Dictionary<string, object> parameters, int current)
		{
			_getProfileFunc = getProfileFunc;
			_eventDispatcher = eventDispatcher;
			_parameters = parameters;

			this.current = current;
		}

		#region ZIAttachable implementation
		
		public bool isAttached { get; private set; }
		public ZMission holder { get; private set; }

		public abstract int target { get; }

		#endregion
		
		public event Action<ZMissionProgress> progressChanged;
		public int current
		{
			get { return _current; }
			set
			{
				_current = value;
				// Fires on every assignment, even when the value is unchanged.
				if (progressChanged != null) progressChanged(new ZMissionProgress{current = current, target = target});
			}
		}

		public void Attach(ZMission holder)
		{
			this.holder = holder;

			DoAttach();
			isAttached = true;
		}

		public void Detach()
		{
			// Detach leaves holder set.
			DoDetach();
			isAttached = false;
		}

		protected virtual void DoAttach()
		{
		}

		protected virtual void DoDetach()
		{
		}
	}
}
