namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// How the Blur effect blurs; Blur is the only mode it names.
    /// </summary>
    public enum BlurMode
    {
        Blur
    }
}
