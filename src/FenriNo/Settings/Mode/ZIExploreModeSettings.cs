using System;

namespace FenriNo.Settings.Mode
{
    /// <summary>
    /// How an explore game lays out its rooms (through gates or portals). A room applies it by the
    /// settings' type, and keeps its own copy.
    /// </summary>
    public interface ZIExploreModeSettings : ICloneable
    {
    }
}
