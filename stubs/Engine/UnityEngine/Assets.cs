// Stand-in for the engine's asset types (ScriptableObject, TextAsset, Texture, Sprite, Material, AudioClip). No art is
// loaded: they hold their names and plain values.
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

		public override string ToString()
		{
			return text;
		}
	}

	public class Texture : Object
	{
	}

	public sealed class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Material(Material source)
		{
			name = source.name;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}
}
