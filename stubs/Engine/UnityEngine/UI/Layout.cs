// Stand-in for UnityEngine.UI's layout components (layout groups, ContentSizeFitter, LayoutUtility). They keep their
// settings; sizes come from the preferred and minimum sizes of the layout elements (a group adds its children's).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		float minWidth { get; }
		float preferredWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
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

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }

		protected List<RectTransform> rectChildren
		{
			// Here a child without a RectTransform throws InvalidCastException. Unity leaves such
			// children out, and also children whose layout element ignores layout.
			get { return transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => (RectTransform)t).ToList(); }
		}

		public virtual float minWidth { get { return padding.horizontal; } }
		public virtual float preferredWidth { get { return padding.horizontal; } }
		public virtual float minHeight { get { return padding.vertical; } }
		public virtual float preferredHeight { get { return padding.vertical; } }
		/// <summary>
		/// These are empty in this stub because the size properties compute on every read. In
		/// Unity, a group computes its sizes in these calls, and the properties return what the
		/// last call stored.
		/// </summary>
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		// Nothing is placed: the children keep the positions they are given.
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		// The children's sizes (minimum or preferred) added up along the group's axis, with spacing and padding.
		protected float Along(int axis, bool preferred)
		{
			List<RectTransform> children = rectChildren;
			float sum = children.Sum(c => Size(c, axis, preferred));
			// This stub always sums the children's layout sizes. Unity uses each child's current
			// rect size when the group does not control child size.
			return sum + m_Spacing * System.Math.Max(0, children.Count - 1) + (axis == 0 ? padding.horizontal : padding.vertical);
		}

		// The largest child's size across the group's axis, with padding.
		protected float Across(int axis, bool preferred)
		{
			List<RectTransform> children = rectChildren;
			float max = children.Count == 0 ? 0f : children.Max(c => Size(c, axis, preferred));
			return max + (axis == 0 ? padding.horizontal : padding.vertical);
		}

		static float Size(RectTransform child, int axis, bool preferred)
		{
			return preferred ? LayoutUtility.GetPreferredSize(child, axis) : LayoutUtility.GetMinSize(child, axis);
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override float minWidth { get { return Along(0, false); } }
		public override float preferredWidth { get { return Along(0, true); } }
		public override float minHeight { get { return Across(1, false); } }
		public override float preferredHeight { get { return Across(1, true); } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override float minWidth { get { return Across(0, false); } }
		public override float preferredWidth { get { return Across(0, true); } }
		public override float minHeight { get { return Along(1, false); } }
		public override float preferredHeight { get { return Along(1, true); } }
	}

	/// <summary>
	/// This stub has no cell size, constraint or spacing, so its sizes are only its padding.
	/// Unity's grid sizes come from cell size, spacing, constraint and child count.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
	}

	// Sets the object's size to its minimum or preferred size on each axis it fits.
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

	public static class LayoutUtility
	{
		// The largest value the object's active layout elements give for the property.
		static float Get(RectTransform rect, System.Func<ILayoutElement, float> property)
		{
			// This stub takes the largest value over every enabled element. Unity first keeps only
			// the elements with the highest layoutPriority, then takes the largest of theirs.
			float best = 0f;
			foreach (ILayoutElement element in rect.GetComponents<ILayoutElement>())
			{
				if (element is Behaviour b && !b.isActiveAndEnabled)
					continue;
				best = System.Math.Max(best, property(element));
			}
			return best;
		}

		public static float GetMinWidth(RectTransform rect) { return Get(rect, e => e.minWidth); }
		public static float GetMinHeight(RectTransform rect) { return Get(rect, e => e.minHeight); }
		public static float GetPreferredWidth(RectTransform rect) { return System.Math.Max(GetMinWidth(rect), Get(rect, e => e.preferredWidth)); }
		public static float GetPreferredHeight(RectTransform rect) { return System.Math.Max(GetMinHeight(rect), Get(rect, e => e.preferredHeight)); }
		public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
		public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
	}
}

namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}
