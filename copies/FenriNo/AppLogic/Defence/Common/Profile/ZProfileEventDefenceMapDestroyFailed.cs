/*
 * Serializable profile event pairing a map with an error string; the abstract base type admits
 * sealed and unsealed maps alike.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapDestroyFailed : ZProfileEvent {

    #region Variables

    public ZDefenceMapBaseSettings map;

    public string error;

    #endregion

}

}
