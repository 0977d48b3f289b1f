// Stand-in for UnityEngine.UI.ScrollRect: keeps its scroll position (normalized, 0..1 on each axis), reports changes
// to onValueChanged, and moves it by a drag's delta over the viewport's size.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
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

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!isActiveAndEnabled)
				return;
			RectTransform view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
			// This stub divides the drag by the viewport's size and never moves content. In Unity
			// a drag moves the content. There the normalized position is the content's offset over
			// the content size less the viewport size, so the same drag gives a different change.
			Vector2 size = view.rect.size;
			Vector2 pos = m_NormalizedPosition;
			if (m_Horizontal && size.x > 0f)
				pos.x -= eventData.delta.x / size.x;
			if (m_Vertical && size.y > 0f)
				pos.y -= eventData.delta.y / size.y;
			normalizedPosition = pos;
		}
	}
}
