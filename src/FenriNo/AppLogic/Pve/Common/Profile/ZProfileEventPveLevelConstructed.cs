/*
 * Event carrying the gameplay mode settings of a constructed level; cloning assigns the result of
 * their own Clone cast with as, so a result of another type becomes null, and a null value stays
 * null.
 */
namespace FenriNo.AppLogic.Pve.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;
    using FenriNo.Settings.Gameplay;

    [Serializable]
    public class ZProfileEventPveLevelConstructed : ZProfileEvent
    {
        public ZGameplayModeSettings gameplayModeSettings;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var toObj = toObject as ZProfileEventPveLevelConstructed;
            if (toObj != null)
            {
                toObj.gameplayModeSettings = (gameplayModeSettings != null) ? gameplayModeSettings.Clone() as ZGameplayModeSettings: null;
            }
        }
    }
}
