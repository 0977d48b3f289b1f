// Stand-in for UnityEngine.RectTransform: a transform with a rectangle (anchors, pivot, size).
// The anchored position is the local position's x and y; the rectangle's size is sizeDelta plus the parent's
// size between the anchors.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 _pivot = new Vector2(0.5f, 0.5f);
		Vector2 _sizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public enum Axis
		{
			Horizontal,
			Vertical,
		}

		public enum Edge
		{
			Left,
			Right,
			Top,
			Bottom,
		}

		public Vector2 anchorMin
		{
			get { return _anchorMin; }
			set { _anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return _anchorMax; }
			set { _anchorMax = value; }
		}

		public Vector2 pivot
		{
			get { return _pivot; }
			set { _pivot = value; }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		/// <summary>
		/// Unity's anchored position is the pivot's offset from the anchor reference point. That
		/// reference point depends on the anchors and the parent's size and pivot. So in Unity,
		/// localPosition and anchoredPosition agree only when that reference point sits at the
		/// parent's origin.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(_localPosition.x, _localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, _localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return _localPosition; }
			set { localPosition = value; }
		}

		Vector2 ParentSize
		{
			get
			{
				RectTransform parent = _parent as RectTransform;
				return parent == null ? Vector2.zero : parent.rect.size;
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 parentSize = ParentSize;
				Vector2 size = new Vector2(
					_sizeDelta.x + parentSize.x * (_anchorMax.x - _anchorMin.x),
					_sizeDelta.y + parentSize.y * (_anchorMax.y - _anchorMin.y));
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				_sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				_sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, _pivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 parentSize = ParentSize;
			int i = (int)axis;
			Vector2 delta = _sizeDelta;
			delta[i] = size - parentSize[i] * (_anchorMax[i] - _anchorMin[i]);
			_sizeDelta = delta;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float anchor = end ? 1f : 0f;
			Vector2 min = _anchorMin, max = _anchorMax, delta = _sizeDelta, pos = anchoredPosition;
			min[axis] = anchor;
			max[axis] = anchor;
			delta[axis] = size;
			pos[axis] = end ? -inset - size * (1f - _pivot[axis]) : inset + size * _pivot[axis];
			_anchorMin = min;
			_anchorMax = max;
			_sizeDelta = delta;
			anchoredPosition = pos;
		}

		// Corners of the rectangle in world space: bottom left, top left, top right, bottom right.
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		/// <summary>
		/// This stub leaves the body empty, because rect is computed from the fields on every read.
		/// Unity forces its RectTransform data to be recalculated here.
		/// </summary>
		public void ForceUpdateRectTransforms()
		{
		}
	}
}
