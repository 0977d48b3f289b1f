// Stand-in for UnityEngine.UI's layout components (layout groups, ContentSizeFitter, LayoutElement,
// LayoutRebuilder, LayoutUtility). They keep their settings; no layout is computed beyond the preferred sizes asked for.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutController
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment;

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

		protected RectTransform rectTransform { get { return (RectTransform)transform; } }

		protected List<RectTransform> rectChildren
		{
			get
			{
				return transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy)
					.Select(t => (RectTransform)t).ToList();
			}
		}

		public virtual float minWidth { get { return 0f; } }
		public virtual float preferredWidth { get { return padding.horizontal; } }
		public virtual float flexibleWidth { get { return 0f; } }
		public virtual float minHeight { get { return 0f; } }
		public virtual float preferredHeight { get { return padding.vertical; } }
		public virtual float flexibleHeight { get { return 0f; } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true;
		[SerializeField] protected bool m_ChildForceExpandHeight = true;
		[SerializeField] protected bool m_ChildControlWidth = true;
		[SerializeField] protected bool m_ChildControlHeight = true;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

		// Sum of the children's preferred sizes along the group's axis, with spacing and padding.
		protected float PreferredAlong(int axis)
		{
			List<RectTransform> children = rectChildren;
			float sum = children.Sum(c => LayoutUtility.GetPreferredSize(c, axis));
			return sum + m_Spacing * System.Math.Max(0, children.Count - 1) + (axis == 0 ? padding.horizontal : padding.vertical);
		}

		protected float PreferredAcross(int axis)
		{
			List<RectTransform> children = rectChildren;
			float max = children.Count == 0 ? 0f : children.Max(c => LayoutUtility.GetPreferredSize(c, axis));
			return max + (axis == 0 ? padding.horizontal : padding.vertical);
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override float preferredWidth { get { return PreferredAlong(0); } }
		public override float preferredHeight { get { return PreferredAcross(1); } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override float preferredWidth { get { return PreferredAcross(0); } }
		public override float preferredHeight { get { return PreferredAlong(1); } }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
		public enum Axis { Horizontal, Vertical }
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing;
		[SerializeField] Corner m_StartCorner;
		[SerializeField] Axis m_StartAxis;
		[SerializeField] Constraint m_Constraint;
		[SerializeField] int m_ConstraintCount = 2;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = System.Math.Max(1, value); } }
	}

	public class ContentSizeFitter : UIBehaviour, ILayoutController
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize,
		}

		[SerializeField] FitMode m_HorizontalFit;
		[SerializeField] FitMode m_VerticalFit;

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

		public virtual void SetLayoutHorizontal() { Fit(0, m_HorizontalFit); }
		public virtual void SetLayoutVertical() { Fit(1, m_VerticalFit); }

		void Fit(int axis, FitMode mode)
		{
			if (mode == FitMode.Unconstrained)
				return;
			var rt = (RectTransform)transform;
			float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
			rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
		}
	}

	public class LayoutElement : UIBehaviour, ILayoutElement
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1f;
		[SerializeField] float m_MinHeight = -1f;
		[SerializeField] float m_PreferredWidth = -1f;
		[SerializeField] float m_PreferredHeight = -1f;
		[SerializeField] float m_FlexibleWidth = -1f;
		[SerializeField] float m_FlexibleHeight = -1f;

		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
		public float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
		public float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
		public void CalculateLayoutInputHorizontal() { }
		public void CalculateLayoutInputVertical() { }
	}

	public static class LayoutRebuilder
	{
		// Applies the size fitters under the rectangle (children first).
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			foreach (Transform child in layoutRoot)
				ForceRebuildLayoutImmediate((RectTransform)child);
			foreach (ILayoutController controller in layoutRoot.GetComponents<ILayoutController>())
			{
				controller.SetLayoutHorizontal();
				controller.SetLayoutVertical();
			}
		}

		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			ForceRebuildLayoutImmediate(rect);
		}
	}

	public static class LayoutUtility
	{
		// The largest value the object's layout elements give for the property (an element's negative value means unset).
		static float Get(RectTransform rect, System.Func<ILayoutElement, float> property, float fallback)
		{
			float best = -1f;
			foreach (ILayoutElement element in rect.GetComponents<ILayoutElement>())
			{
				if (element is Behaviour b && !b.isActiveAndEnabled)
					continue;
				if (element is LayoutElement le && le.ignoreLayout)
					continue;
				best = System.Math.Max(best, property(element));
			}
			return best >= 0f ? best : fallback;
		}

		public static float GetMinWidth(RectTransform rect) { return Get(rect, e => e.minWidth, 0f); }
		public static float GetMinHeight(RectTransform rect) { return Get(rect, e => e.minHeight, 0f); }
		public static float GetPreferredWidth(RectTransform rect) { return System.Math.Max(GetMinWidth(rect), Get(rect, e => e.preferredWidth, 0f)); }
		public static float GetPreferredHeight(RectTransform rect) { return System.Math.Max(GetMinHeight(rect), Get(rect, e => e.preferredHeight, 0f)); }
		public static float GetFlexibleWidth(RectTransform rect) { return Get(rect, e => e.flexibleWidth, 0f); }
		public static float GetFlexibleHeight(RectTransform rect) { return Get(rect, e => e.flexibleHeight, 0f); }
		public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
		public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
	}
}

namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset
	{
		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left;
		public int right;
		public int top;
		public int bottom;
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
