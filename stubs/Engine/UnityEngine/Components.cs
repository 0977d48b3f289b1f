// Stand-in for the engine's camera, renderers and audio source (Camera, Renderer, SpriteRenderer, LineRenderer,
// AudioSource). Nothing is drawn or played: they are plain components keeping the values set on them.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		// Half the height of the view in world units (an orthographic camera looking along +Z).
		public float orthographicSize { get; set; } = 5f;

		public Rect pixelRect
		{
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float unitsToPixels = Screen.height / (2f * orthographicSize);
			return new Vector3(local.x * unitsToPixels + Screen.width / 2f, local.y * unitsToPixels + Screen.height / 2f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float pixelsToUnits = 2f * orthographicSize / Screen.height;
			return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * pixelsToUnits, (position.y - Screen.height / 2f) * pixelsToUnits, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 screen = WorldToScreenPoint(position);
			return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
		}
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] _positions = new Vector3[0];

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public int positionCount
		{
			get { return _positions.Length; }
			set { System.Array.Resize(ref _positions, value); }
		}

		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
		public Vector3 GetPosition(int index) { return _positions[index]; }
	}

	// Plays nothing; keeps its clip, volume and whether it is playing, and the clips played once over it.
	public sealed class AudioSource : Behaviour
	{
		readonly System.Collections.Generic.List<AudioClip> _playedOnce = new System.Collections.Generic.List<AudioClip>();
		bool _playing;

		public System.Collections.Generic.IReadOnlyList<AudioClip> playedOnce
		{
			get { return _playedOnce; }
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return _playing && isActiveAndEnabled; }
		}

		public void Play() { _playing = clip != null; }
		public void Stop() { _playing = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { _playedOnce.Add(clip); }
	}
}
