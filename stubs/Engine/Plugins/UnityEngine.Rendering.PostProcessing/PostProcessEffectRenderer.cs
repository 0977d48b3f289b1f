// Stand-in for the post-processing module's effect renderer base (UnityEngine.Rendering.PostProcessing).
// The engine stand-in draws nothing, so a renderer holds no drawing code; an effect names its renderer type.
namespace UnityEngine.Rendering.PostProcessing
{
	public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
	{
	}
}
