namespace FenriNo.Profile.Data
{
    using System;
    using JalriNor.Network.Service.Profile.Common;

    /// <summary>
    /// Base of the game's profile data, as the profile data providers store it.
    /// </summary>
    [Serializable]
    public abstract class ZProfileDataBase : ZProfile
    {
    }
}
