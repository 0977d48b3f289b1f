using System;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// The Blur effect's mode as an effect parameter.
    /// </summary>
    [Serializable]
    public sealed class BlurModeParameter : ParameterOverride<BlurMode>
    {
    }
}
