// Stand-in for the post-processing module's effect parameters (UnityEngine.Rendering.PostProcessing):
// a value that a volume may override.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
	[Serializable]
	public class ParameterOverride<T>
	{
		public T value;
	}

	[Serializable]
	public sealed class FloatParameter : ParameterOverride<float>
	{
	}

	[Serializable]
	public sealed class IntParameter : ParameterOverride<int>
	{
	}
}
