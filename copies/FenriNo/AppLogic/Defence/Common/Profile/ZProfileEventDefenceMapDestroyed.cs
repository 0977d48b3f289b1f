/*
 * Serializable profile event carrying one map, typed as the abstract base so either map kind fits.
 */
using System;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Defence.Common.Profile {

[Serializable]
public class ZProfileEventDefenceMapDestroyed : ZProfileEvent {

    #region Variables

    public ZDefenceMapBaseSettings map;

    #endregion

}

}
