/*
 * Profile event that records the gameplay mode settings of a constructed dungeon and copies them
 * into another instance through the DoCloneMembers override of ZProfileEvent.
 */
namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
    using System;
    using FenriNo.AppLogic.Profile.Common;
    using FenriNo.Settings.Gameplay;


    [Serializable]
    public class ZProfileEventDungeonConstructed : ZProfileEvent
    {
        /// <summary>
        /// Gameplay mode settings.
        /// </summary>
        public ZGameplayModeSettings gameplayModeSettings;


        /// <summary>
        /// Copy member to another object.
        /// </summary>
        /// <param name="toObject">Object to copy.</param>
        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventDungeonConstructed toProfileEvent =
                toObject as ZProfileEventDungeonConstructed;

            if (toProfileEvent != null)
            {
                // A null source stays null; otherwise the copy gets the result of Clone cast with
                // as, which is null if Clone returns another type.
                toProfileEvent.gameplayModeSettings = this.gameplayModeSettings != null ?
                                                    this.gameplayModeSettings.Clone() as ZGameplayModeSettings :
                                                    null;
            }
        }
    }
}
