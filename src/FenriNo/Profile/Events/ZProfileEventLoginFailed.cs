namespace FenriNo.Profile.Events
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// The login was refused; error is the text shown to the player.
    /// </summary>
    [Serializable]
    public class ZProfileEventLoginFailed : ZProfileEvent
    {
        public string error;

        protected override void DoCloneMembers(ZProfileEvent toObject)
        {
            var evt = toObject as ZProfileEventLoginFailed;
            if (evt != null)
            {
                evt.error = string.IsNullOrEmpty(error) ? string.Empty : string.Copy(error);
            }
        }
    }
}
