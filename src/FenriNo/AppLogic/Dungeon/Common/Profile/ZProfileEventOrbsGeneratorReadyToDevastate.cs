namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using FenriNo.AppLogic.Profile.Common;


    #region class ZProfileEventOrbsGeneratorReadyToDevastate

    /// <summary>
    /// Profile Event: Orbs generator ready to devastate.
    /// </summary>
    [Serializable]
    public class ZProfileEventOrbsGeneratorReadyToDevastate : ZProfileEvent
    {
        /// <summary>
        /// Value.
        /// </summary>
        public int value;


		/// <summary>
		/// Copy member to another object.
		/// </summary>
		/// <param name="toObject">Object to copy.</param>
		protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            ZProfileEventOrbsGeneratorReadyToDevastate toProfileEvent =
                toObject as ZProfileEventOrbsGeneratorReadyToDevastate;

            if (toProfileEvent != null)
            {
                // Only the single value is copied, and only into a target of this event type.
                toProfileEvent.value = this.value;
            }
        }
    }

    #endregion
}
