// Stand-in for the engine's rendering, audio, animation and effect components (Camera, Renderer, SpriteRenderer,
// LineRenderer, AudioSource, AudioListener, Animator, Animation, ParticleSystem). Nothing is drawn, played or animated:
// they are plain components keeping the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		static Camera _main;

		public static Camera main
		{
			get
			{
				if (_main != null && _main.isActiveAndEnabled)
					return _main;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.CompareTag("MainCamera"))
						return _main = c;
				}
				return null;
			}
		}

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Color backgroundColor { get; set; } = Color.black;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Rect pixelRect
		{
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// An orthographic camera looking along +Z: world units map linearly to the screen.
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

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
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
		Material _material;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get; set; }
		public Material[] sharedMaterials { get; set; } = new Material[0];
		public Material[] materials { get; set; } = new Material[0];

		// The renderer's own copy of its shared material, as in the engine.
		public Material material
		{
			get
			{
				if (_material == null && sharedMaterial != null)
					_material = new Material(sharedMaterial);
				return _material ?? sharedMaterial;
			}
			set { _material = value; }
		}

		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		public Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] _positions = new Vector3[0];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }

		public int positionCount
		{
			get { return _positions.Length; }
			set { System.Array.Resize(ref _positions, value); }
		}

		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
		public Vector3 GetPosition(int index) { return _positions[index]; }

		public void SetPositions(Vector3[] positions)
		{
			_positions = (Vector3[])positions.Clone();
		}

		public int GetPositions(Vector3[] positions)
		{
			int n = System.Math.Min(positions.Length, _positions.Length);
			System.Array.Copy(_positions, positions, n);
			return n;
		}
	}

	// Plays nothing; keeps its clip, volume and whether it is playing.
	public sealed class AudioSource : Behaviour
	{
		readonly List<AudioClip> _oneShots = new List<AudioClip>();
		bool _playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float spatialBlend { get; set; }

		public bool isPlaying
		{
			get { return _playing && isActiveAndEnabled; }
		}

		public IReadOnlyList<AudioClip> playedOneShots
		{
			get { return _oneShots; }
		}

		public void Play() { _playing = clip != null; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
		public void UnPause() { _playing = clip != null; }
		public void PlayOneShot(AudioClip clip) { _oneShots.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { _oneShots.Add(clip); }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
