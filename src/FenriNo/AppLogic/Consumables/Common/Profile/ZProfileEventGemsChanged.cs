/*
 * Serializable gems change event that adds nothing to ZProfileEventConsumablesChanged.
 */
using System;
using FenriNo.AppLogic.Profile.Common;

namespace FenriNo.AppLogic.Consumables.Common.Profile
{
    [Serializable]
    public class ZProfileEventGemsChanged : ZProfileEventConsumablesChanged
    {
    }
}
