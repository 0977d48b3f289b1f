// Stand-in for UnityEngine.Rect and UnityEngine.Bounds.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		float _x, _y, _width, _height;

		public Rect(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public Rect(Vector2 position, Vector2 size)
			: this(position.x, position.y, size.x, size.y)
		{
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}

		public float x { get { return _x; } set { _x = value; } }
		public float y { get { return _y; } set { _y = value; } }
		public float width { get { return _width; } set { _width = value; } }
		public float height { get { return _height; } set { _height = value; } }
		public Vector2 size { get { return new Vector2(_width, _height); } }
		public Vector2 center { get { return new Vector2(_x + _width / 2f, _y + _height / 2f); } }
		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }
		/// <summary>
		/// In this stub xMin is the smaller of x and x + width, so a negative width swaps the
		/// edges. In Unity, xMin is x itself and xMax is x + width. yMin and yMax follow the same
		/// pattern.
		/// </summary>
		public float xMin { get { return Math.Min(_x, _x + _width); } }
		public float yMin { get { return Math.Min(_y, _y + _height); } }
		public float xMax { get { return Math.Max(_x, _x + _width); } }
		public float yMax { get { return Math.Max(_y, _y + _height); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

		public bool Equals(Rect other) { return _x.Equals(other._x) && _y.Equals(other._y) && _width.Equals(other._width) && _height.Equals(other._height); }
		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public override int GetHashCode() { return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height); }
	}

	[Serializable]
	public struct Bounds
	{
		Vector3 _center;
		Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
		public Vector3 extents { get { return _extents; } }
		public Vector3 min { get { return _center - _extents; } }
		public Vector3 max { get { return _center + _extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
		}
	}
}
