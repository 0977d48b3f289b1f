// Stand-in for UnityEngine.Color and UnityEngine.Color32.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return gray; } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public float this[int index]
		{
			get { return index == 0 ? r : index == 1 ? g : index == 2 ? b : index == 3 ? a : throw new IndexOutOfRangeException(); }
			set
			{
				if (index == 0) r = value;
				else if (index == 1) g = value;
				else if (index == 2) b = value;
				else if (index == 3) a = value;
				else throw new IndexOutOfRangeException();
			}
		}

		public float grayscale
		{
			get { return 0.299f * r + 0.587f * g + 0.114f * b; }
		}

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}

		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator *(float d, Color x) { return x * d; }
		public static Color operator /(Color x, float d) { return new Color(x.r / d, x.g / d, x.b / d, x.a / d); }
		public static bool operator ==(Color x, Color y) { return x.Equals(y); }
		public static bool operator !=(Color x, Color y) { return !x.Equals(y); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }
		public override bool Equals(object other) { return other is Color c && Equals(c); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Round(Mathf.Clamp01(v) * 255f);
		}

		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public static class ColorUtility
	{
		// Parses "#RGB", "#RRGGBB", "#RRGGBBAA" or a colour name.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = Color.white;
			if (string.IsNullOrEmpty(htmlString))
				return false;
			if (!htmlString.StartsWith("#"))
			{
				switch (htmlString.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "green": color = Color.green; return true;
					case "blue": color = Color.blue; return true;
					case "white": color = Color.white; return true;
					case "black": color = Color.black; return true;
					case "yellow": color = Color.yellow; return true;
					case "cyan": color = Color.cyan; return true;
					case "magenta": color = Color.magenta; return true;
					case "gray":
					case "grey": color = Color.gray; return true;
					default: return false;
				}
			}
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				var expanded = new System.Text.StringBuilder();
				foreach (char ch in hex)
					expanded.Append(ch).Append(ch);
				hex = expanded.ToString();
			}
			if (hex.Length != 6 && hex.Length != 8)
				return false;
			if (!uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out uint value))
				return false;
			if (hex.Length == 6)
				value = (value << 8) | 0xFF;
			color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
			return true;
		}

		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
		}
	}
}
