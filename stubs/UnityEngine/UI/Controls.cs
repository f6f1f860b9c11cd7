// Stand-in for the Unity engine (not rebuilt): the UI controls. Nobody clicks here: the host or a test invokes their
// events as a click would (button.onClick.Invoke()), and setting a value raises onValueChanged when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		Image m_Image;

		/// <summary>The control's graphic: the Image on its object unless another is set.</summary>
		public Image image
		{
			get { if (m_Image == null) m_Image = GetComponent<Image>(); return m_Image; }
			set { m_Image = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		float m_Value;
		public float minValue = 0f;
		public float maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>Kept between minValue and maxValue.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, minValue, maxValue);
				if (value == m_Value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;
		ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>Turning a toggle on turns the others of its group off.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (value == m_IsOn) return;
				m_IsOn = value;
				if (value && m_Group != null) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group = value;
				if (value != null && m_IsOn) value.NotifyToggleOn(this);
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		/// <summary>Turns off every other active, enabled toggle of this group.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in EngineCore.Components<Toggle>())
			{
				if (t != toggle && t.group == this && t.isActiveAndEnabled) t.isOn = false;
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[Serializable]
		public class OptionData
		{
			public string text;
			OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		int m_Value;
		public DropdownEvent onValueChanged = new DropdownEvent();

		/// <summary>An index into options.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp(value, 0, Math.Max(options.Count - 1, 0));
				if (value == m_Value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}

		public void AddOptions(List<string> names)
		{
			foreach (var n in names) options.Add(new OptionData(n));
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}
}
