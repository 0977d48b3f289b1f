using UnityEngine;

namespace JalriNor.Global
{
	/// <summary>
	/// Keeps the volume of the audio source beside it at volumeScale, so fades and the global
	/// volume go through one value.
	/// </summary>
	public class ZSoundVolumeObserver : MonoBehaviour
	{
		private float _volumeScale = 1f;

		public float volumeScale
		{
			get { return _volumeScale; }
			set
			{
				_volumeScale = Mathf.Clamp01(value);
				AudioSource source = GetComponent<AudioSource>();
				if (source != null)
				{
					source.volume = _volumeScale;
				}
			}
		}
	}
}
