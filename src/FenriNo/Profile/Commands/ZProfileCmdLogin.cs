namespace FenriNo.Profile.Commands
{
    using System;
    using FenriNo.AppLogic.Profile.Common;

    /// <summary>
    /// Asks to log in with the stored profile id (profileId), or, when it is empty, to create a
    /// profile for the entered name. Answered by a login-successful or login-failed event.
    /// </summary>
    [Serializable]
    public class ZProfileCmdLogin : ZProfileCmd
    {
        public string userName;

        protected override void DoCloneMembers(ZProfileCmd toObject)
        {
            var cmd = toObject as ZProfileCmdLogin;
            if (cmd != null)
            {
                cmd.userName = string.IsNullOrEmpty(userName) ? string.Empty : string.Copy(userName);
            }
        }
    }
}
