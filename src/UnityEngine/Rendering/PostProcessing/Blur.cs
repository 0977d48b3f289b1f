/*
 * Serializable settings for a legacy blur post-process that BlurEffect renders after the stack,
 * exposing mode, downsample, iteration count and blur size with defaults.
 */
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    [PostProcess(typeof(BlurEffect), PostProcessEvent.AfterStack, "Unity/Legacy/Blur", true)]
    public sealed class Blur : PostProcessEffectSettings
    {
        public BlurModeParameter Mode = new BlurModeParameter { value = BlurMode.Blur };

        public IntParameter Downsample = new IntParameter { value = 1 };
        public IntParameter BlurIterations = new IntParameter { value = 1 };
        public FloatParameter BlurSize = new FloatParameter { value = 3 };
    }
}
