// Stand-in for UnityEngine.UI.ScrollRect: keeps its scroll position (normalized, 0..1 on each axis) and reports
// changes to onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped,
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		Scrollbar m_HorizontalScrollbar;
		Scrollbar m_VerticalScrollbar;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get; set; }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				Vector2 v = m_MovementType == MovementType.Unrestricted ? value : new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (v == m_NormalizedPosition)
					return;
				m_NormalizedPosition = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_NormalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		// A drag moves the position by the drag's delta over the viewport's size.
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!isActiveAndEnabled)
				return;
			RectTransform view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
			Vector2 size = view.rect.size;
			Vector2 delta = eventData.delta;
			Vector2 pos = m_NormalizedPosition;
			if (m_Horizontal && size.x > 0f)
				pos.x -= delta.x / size.x;
			if (m_Vertical && size.y > 0f)
				pos.y -= delta.y / size.y;
			normalizedPosition = pos;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}
