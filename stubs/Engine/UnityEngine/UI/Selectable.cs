// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField).
// They keep their state and raise their events when a host presses, toggles or types, as the engine's input would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation,
		}

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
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

		public virtual void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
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
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}

		void Press()
		{
			if (!isActiveAndEnabled || !IsInteractable())
				return;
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
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
		Graphic m_Graphic;

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public Graphic graphic
		{
			get { return m_Graphic; }
			set { m_Graphic = value; }
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group?.Unregister(this);
				m_Group = value;
				m_Group?.Register(this);
				if (m_IsOn)
					m_Group?.NotifyOn(this);
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		void Set(bool value, bool notify)
		{
			if (m_IsOn == value)
				return;
			if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.IsOnlyOn(this))
				return;
			m_IsOn = value;
			if (value)
				m_Group?.NotifyOn(this);
			if (notify)
				m_OnValueChanged.Invoke(value);
		}

		protected override void Awake()
		{
			base.Awake();
			m_Group?.Register(this);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable())
				isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> _toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		internal void Register(Toggle toggle)
		{
			if (!_toggles.Contains(toggle))
				_toggles.Add(toggle);
		}

		internal void Unregister(Toggle toggle)
		{
			_toggles.Remove(toggle);
		}

		internal bool IsOnlyOn(Toggle toggle)
		{
			return toggle.isOn && _toggles.Count(t => t.isOn) == 1;
		}

		internal void NotifyOn(Toggle toggle)
		{
			foreach (Toggle other in _toggles.ToArray())
			{
				if (other != toggle && other.isOn)
				{
					bool allow = m_AllowSwitchOff;
					m_AllowSwitchOff = true;
					other.isOn = false;
					m_AllowSwitchOff = allow;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return _toggles.Any(t => t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return _toggles.Where(t => t.isOn);
		}

		public void SetAllTogglesOff()
		{
			bool allow = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle t in _toggles.ToArray())
				t.isOn = false;
			m_AllowSwitchOff = allow;
		}
	}

	public class Slider : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom,
		}

		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;
		[SerializeField] Direction m_Direction;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }

		public float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		public void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		void Set(float input, bool notify)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers)
				v = Mathf.Round(v);
			if (m_Value == v)
				return;
			m_Value = v;
			if (notify)
				m_OnValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (m_Value == v)
					return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable, IPointerClickHandler
	{
		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom,
		}

		public enum InputType
		{
			Standard,
			AutoCorrect,
			Password,
		}

		public enum LineType
		{
			SingleLine,
			MultiLineSubmit,
			MultiLineNewline,
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] LineType m_LineType;
		[SerializeField] Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		bool _focused;

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnValidateInput onValidateInput { get; set; }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
		public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public bool isFocused { get { return _focused; } }
		public bool readOnly { get; set; }

		public string text
		{
			get { return m_Text; }
			set { Set(value, true); }
		}

		public void SetTextWithoutNotify(string input)
		{
			Set(input, false);
		}

		void Set(string value, bool notify)
		{
			value = value ?? "";
			if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
				value = value.Substring(0, m_CharacterLimit);
			if (m_Text == value)
				return;
			m_Text = value;
			if (m_TextComponent != null)
				m_TextComponent.text = value;
			if (notify)
				m_OnValueChanged.Invoke(value);
		}

		public void ActivateInputField()
		{
			_focused = true;
		}

		public void DeactivateInputField()
		{
			if (!_focused)
				return;
			_focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public void Select(bool focus)
		{
			_focused = focus;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && IsInteractable())
				ActivateInputField();
		}

		// What a keyboard would do: types the text character by character (through onValidateInput), then ends the edit.
		public void Type(string typed)
		{
			if (!isActiveAndEnabled || !IsInteractable() || readOnly)
				return;
			ActivateInputField();
			foreach (char ch in typed)
			{
				char c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, ch) : ch;
				if (c != '\0')
					Set(m_Text + c, true);
			}
			DeactivateInputField();
		}
	}
}

namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}
}
