namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// The renderer that Blur's PostProcess attribute names. The engine stand-in draws no frames, so it
    /// holds no drawing code.
    /// </summary>
    public sealed class BlurEffect : PostProcessEffectRenderer<Blur>
    {
    }
}
