/*
 * Records whether the user has rated the app. The system registers itself with the command
 * dispatcher for the app-rated command on setup and unregisters on cleanup. Each command copies
 * its flag into the user's profile data and then publishes an app-rated event.
 */
using System;
using System.Collections.Generic;
using FenriNo.AppLogic.Analytics.Common.Profile;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Pvp.Common;
using FenriNo.AppLogic.Pvp.Common.Settings;
using FenriNo.AppLogic.Tutorial.Common;
using FenriNo.AppLogic.User.Server.Profile;
using FenriNo.Gameplay.Common.Settings;
using FenriNo.Settings.UnlockConditions;
using JalriNor.Data;
using JalriNor.Skeleton;
using FenriNo.Skeleton.Messages;
using FenriNo.Skeleton.Commands;
using FenriNo.AppLogic.Time.Common;
using FenriNo.Settings;
using FenriNo.AppLogic.Upgrade.Common;
using FenriNo.AppLogic.Analytics.Common;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.AppLogic.Bot.Common;
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
using FenriNo.AppLogic.VersionControl.Common.Protocol;
using JalriNor.Global;
using FenriNo.AppLogic.Time.Common.Protocol;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Dungeon.Common;
using FenriNo.AppLogic.Tutorial.Common.Logic;

namespace FenriNo.AppLogic.User.Server.Profile
{
    public class ZProfileSystemUser : ZProfileSystemT<ZProfileData>, ZICommandHandler<ZProfileCmdSetAppRated>, ZIMessageHandler<ZProfileCmdSetAppRated>
    {
        private Dictionary<Type, Func<ZIUnlockCondition, bool>> _unlockCheckMethods;

        protected override void DoSetup()
        {
            // With no dispatcher, setup registers nothing, so no app-rated command reaches this
            // handler through it.
            if (_commandDispatcher != null) {
                _commandDispatcher.RegisterHandler<ZProfileCmdSetAppRated>(this);
            }
        }

        protected override void DoCleanup()
        {
            // Cleanup undoes the setup registration, so commands sent after teardown no longer
            // reach this system.
            if (_commandDispatcher != null) {
                _commandDispatcher.UnRegisterHandler<ZProfileCmdSetAppRated>(this);
            }
        }

        public void Handle(ZProfileCmdSetAppRated message)
        {
            _dataProvider.data.user.isAppRated = message.isAppRated;

            // The event reads the flag back from the profile data after the write, so listeners
            // see the stored value rather than the raw command.
            var eventInfo = new ZProfileEventAppRated
            {
                isAppRated = _dataProvider.data.user.isAppRated
            };
            
            PublishEvents(eventInfo);
        }
    }
}
