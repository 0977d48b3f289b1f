// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, InputField). They keep their state and
// raise their events when a host presses, toggles or types, as the engine's input would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		// Interactable, and not blocked by a CanvasGroup above it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>(true))
			{
				if (!group.interactable)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		// A click reaches the listeners only while the button is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable())
				m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] bool m_IsOn;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable())
				isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }

		// Kept between minValue and maxValue.
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
				if (m_Value == v)
					return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }

		// Cut to characterLimit when one is set.
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
					value = value.Substring(0, m_CharacterLimit);
				if (m_Text == value)
					return;
				m_Text = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		// What a keyboard would do: types the characters one by one, then ends the edit.
		public void Type(string typed)
		{
			if (!isActiveAndEnabled || !IsInteractable())
				return;
			foreach (char ch in typed)
				text = m_Text + ch;
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}
