/*
 * Sealed map settings; this type adds no fields to the base map settings.
 */
using System;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [Serializable]
    public class ZDefenceMapSealedSettings : ZDefenceMapBaseSettings
    {
    }
}
