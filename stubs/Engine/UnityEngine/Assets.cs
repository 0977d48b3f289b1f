// Stand-in for the engine's asset types (ScriptableObject, TextAsset, Texture, Texture2D, Sprite, Material, Shader,
// AudioClip, Font, Mesh, RuntimeAnimatorController). No art is loaded: they hold their names and plain values.
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Placeholders.InitSerializedValues(so);
			Messages.CallPlain(so, "Awake");
			Messages.CallPlain(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			_bytes = Encoding.UTF8.GetBytes(text ?? "");
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			_bytes = bytes;
		}

		public string text
		{
			get
			{
				// A UTF-8 byte order mark is not part of the text.
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}

		public byte[] bytes
		{
			get { return _bytes; }
		}

		public long dataSize
		{
			get { return _bytes.Length; }
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear,
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce,
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
		}

		public static Texture2D whiteTexture
		{
			get { return new Texture2D(4, 4) { name = "white" }; }
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		public static int PropertyToID(string name)
		{
			return name.GetHashCode();
		}
	}

	// Keeps the values set on it by name.
	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, object> _values = new System.Collections.Generic.Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			foreach (var pair in source._values)
				_values[pair.Key] = pair.Value;
			name = source.name;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		T Get<T>(string key)
		{
			return _values.TryGetValue(key, out object v) && v is T t ? t : default(T);
		}

		public bool HasProperty(string key) { return _values.ContainsKey(key); }
		public void SetFloat(string key, float value) { _values[key] = value; }
		public float GetFloat(string key) { return Get<float>(key); }
		public void SetInt(string key, int value) { _values[key] = value; }
		public int GetInt(string key) { return Get<int>(key); }
		public void SetColor(string key, Color value) { _values[key] = value; }
		public Color GetColor(string key) { return _values.ContainsKey(key) ? Get<Color>(key) : Color.white; }
		public void SetVector(string key, Vector4 value) { _values[key] = value; }
		public Vector4 GetVector(string key) { return Get<Vector4>(key); }
		public void SetTexture(string key, Texture value) { _values[key] = value; }
		public Texture GetTexture(string key) { return Get<Texture>(key); }
		public void EnableKeyword(string keyword) { _values["keyword:" + keyword] = true; }
		public void DisableKeyword(string keyword) { _values.Remove("keyword:" + keyword); }
		public bool IsKeywordEnabled(string keyword) { return _values.ContainsKey("keyword:" + keyword); }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public sealed class Font : Object
	{
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
