/*
 * Wraps one mission's settings together with the mechanics object built for them, and republishes
 * the mechanics' progress changes with this mission as the sender. The factory chooses the
 * mechanics by the settings' id. Begin subscribes and attaches, and End undoes both, so each Begin
 * should be paired with one End.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Mission.Common.Settings;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;

namespace FenriNo.AppLogic.Mission.Common.Logic
{
    public sealed class ZMission
    {
        ZMissionSettings _settings;
        ZMissionBaseMechanics _mechanics;

        public event Action<ZMission, ZMissionProgress> progressChanged;

        public ZMissionSettings settings { get { return _settings; } }
        public ZMissionBaseMechanics mechanics { get { return _mechanics; } }

        public ZMission(ZMissionSettings settings, Func<ZProfileData> getProfileData, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> appLogicEventDispatcher, ZIMessageDispatcher<ZIEventHandler<ZIEvent>, ZIEvent> gameplayEventDispatcher, int current = 0)
        {
            _settings = settings;
            // The params are cast directly, so any type other than Dictionary<string, object>
            // throws here. The current argument carries saved progress into the mechanics.
            _mechanics = ZMissionMechanicsFactory.Create(settings.mechanicsId, getProfileData, appLogicEventDispatcher, gameplayEventDispatcher, (Dictionary<string, object>)settings.mechanicsParams, current);
        }

        public void Begin()
        {
            _mechanics.progressChanged += OnProgressChanged;
            _mechanics.Attach(this);
        }

        public void End()
        {
            _mechanics.progressChanged -= OnProgressChanged;
            _mechanics.Detach();
        }

        void OnProgressChanged(ZMissionProgress progress)
        {
            // With no subscriber the progress change is simply dropped.
            if (progressChanged != null)
                progressChanged(this, progress);
        }
    }
}
