// Stand-in for the post-processing module's effect settings base (UnityEngine.Rendering.PostProcessing).
// The engine stand-in draws nothing, so an effect is only its settings: the game's Blur derives from this.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
	[Serializable]
	public class PostProcessEffectSettings : ScriptableObject
	{
	}
}
