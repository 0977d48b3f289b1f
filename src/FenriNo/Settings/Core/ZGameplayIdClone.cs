using System;

namespace FenriNo.Settings.Core
{
    /// <summary>
    /// Copying an id, as the settings and gameplay events do when they are cloned.
    /// </summary>
    public partial class ZGameplayId : ICloneable
    {
        public object Clone()
        {
            return new ZGameplayId { value = value };
        }
    }
}
