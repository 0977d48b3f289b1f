/*
 * Follows the grade of one upgradable object, named by the "upgrade_name" parameter, toward the
 * grade given by "to". The starting value is read from the profile's upgrade grades, not from
 * saved progress. While attached, each upgrade-completed event for the same key replaces current
 * with the new grade.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Upgrade.Common.Profile;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic {

    public class ZMissionUpgradeObjectMechanics : ZMissionBaseMechanics, ZIEventHandler<ZProfileEventUpgradeCompleted>
    {
        string _objectKey;
        int _to;
        public override int target { get { return _to; } }

        public ZMissionUpgradeObjectMechanics(
            Func<ZProfileData> getProfileFunc,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher,
            ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher,
            Dictionary<string, object> parameters,
            int current)
            : base(
                getProfileFunc,
                appLogicEventDispatcher,
                gameplayEventDispatcher,
                parameters,
                current
            ) {
            _to  = parameters.ContainsKey("to") ? Convert.ToInt32(parameters["to"]) : 0;
            _objectKey = parameters.ContainsKey("upgrade_name") ? Convert.ToString(parameters["upgrade_name"]) : string.Empty;

            ZProfileData profileData = getProfileFunc();
            // With no object key, current is set to the target itself, so the mission counts as
            // met from the start. Otherwise the grade stored under the key is used.
            this.current = string.IsNullOrEmpty(_objectKey) ? _to : profileData.upgrades.grades[_objectKey];
        }

        protected override void DoAttach() {
            if (_appLogicEventDispatcher != null)
            {
                _appLogicEventDispatcher.RegisterHandler(this);
            }
        }

        protected override void DoDetach() {
            if (_appLogicEventDispatcher != null)
            {
                _appLogicEventDispatcher.UnRegisterHandler(this);
            }
        }

        public void Handle(ZProfileEventUpgradeCompleted message) {
            if (message.upgradableObjectKey == _objectKey) {
                // The grade is assigned, not added, and events for other keys are ignored.
                current = message.grade;
            }
        }

    }
}
