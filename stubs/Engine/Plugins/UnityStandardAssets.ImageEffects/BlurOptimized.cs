// Stand-in for the standard image-effect component that blurs the camera image
// (UnityStandardAssets.ImageEffects.BlurOptimized). The engine stand-in draws nothing; the component keeps
// its blur size and enabled state, which the game fades in and out and a host can read.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize;
	}
}
