/*
 * Base for mission progress tracking: subclasses receive a profile getter, two event dispatchers
 * and parameters, define target, and set current, whose every assignment notifies progressChanged
 * subscribers with a current/target snapshot. Attach binds a mission and runs the subclass hook,
 * and Detach runs the teardown hook.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public abstract class ZMissionBaseMechanics
    {
        public event Action<ZMissionProgress> progressChanged;

        protected Func<ZProfileData> _getProfileFunc;
        protected ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _appLogicEventDispatcher;
        protected ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> _gameplayEventDispatcher;
        protected Dictionary<string, object> _parameters;

        public abstract int target { get; }

        public bool isAttached { get; private set; }
        public ZMission holder { get; private set; }

        private int _current;

        public int current {
            get {
                return _current;
            }

            // Notifies even when the value is unchanged, and target is read only when someone is
            // subscribed.
            set {
                _current = value;
                if (progressChanged != null)
                    progressChanged(new ZMissionProgress { current = current, target = target });
            }
        }

        protected ZMissionBaseMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher,
            Dictionary<string, object> parameters,
            int current
            ) {
            _getProfileFunc = getProfileFunc;
            _appLogicEventDispatcher = appLogicEventDispatcher;
            _gameplayEventDispatcher = gameplayEventDispatcher;
            _parameters = parameters;

            // No handler can be subscribed yet, so nothing is raised here and the abstract target
            // is not read before the subclass constructor runs.
            this.current = current;
        }

        public void Attach(ZMission holder) {
            // Set before DoAttach so overrides can read it, while isAttached stays false during
            // the hook.
            this.holder = holder;
            DoAttach();
            isAttached = true;
        }

        public void Detach() {
            // holder keeps its value after detaching.
            DoDetach();
            isAttached = false;
        }

        protected virtual void DoAttach() { }
        protected virtual void DoDetach() { }
    }
}
