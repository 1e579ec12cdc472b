// Stand-in for Unity's UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField, Dropdown, ScrollRect).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }
	}

	/// <summary>The controls hold their state. Nothing is drawn and no pointer reaches them.</summary>
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.5f) };

		/// <summary>Gives the control the focus; nothing shows it.</summary>
		public virtual void Select() { }
	}

	public class Button : Selectable { }

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }

		/// <summary>The active and enabled toggles of this group.</summary>
		IEnumerable<Toggle> Toggles()
		{
			return FindObjectsOfType<Toggle>().Where(t => t.group == this);
		}

		public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }

		internal void TurnOthersOff(Toggle on)
		{
			foreach (Toggle t in Toggles().ToList())
				if (t != on)
					t.isOn = false;
		}
	}

	public class Toggle : Selectable
	{
		bool isOnValue;
		ToggleGroup groupValue;

		/// <summary>Joining a group while on turns the group's other toggles off.</summary>
		public ToggleGroup group
		{
			get { return groupValue; }
			set
			{
				groupValue = value;
				if (isOnValue && value != null && value.isActiveAndEnabled && IsActive())
					value.TurnOthersOff(this);
			}
		}

		/// <summary>
		/// In an active group, turning one on turns the others off, and the last one on stays on
		/// unless the group allows switching off.
		/// </summary>
		public bool isOn
		{
			get { return isOnValue; }
			set
			{
				if (isOnValue == value)
					return;
				isOnValue = value;
				if (groupValue != null && groupValue.isActiveAndEnabled && IsActive())
				{
					if (isOnValue)
						groupValue.TurnOthersOff(this);
					else if (!groupValue.allowSwitchOff && !groupValue.AnyTogglesOn())
						isOnValue = true;
				}
			}
		}
	}

	public class Slider : Selectable
	{
		float minValueField;
		float maxValueField = 1f;
		float valueField;

		public bool wholeNumbers { get; set; }

		public float minValue
		{
			get { return minValueField; }
			set { minValueField = value; Set(valueField); }
		}

		public float maxValue
		{
			get { return maxValueField; }
			set { maxValueField = value; Set(valueField); }
		}

		/// <summary>Kept between minValue and maxValue (rounded if wholeNumbers).</summary>
		public float value
		{
			get { return valueField; }
			set { Set(value); }
		}

		void Set(float input)
		{
			float v = Mathf.Clamp(input, minValueField, maxValueField);
			if (wholeNumbers)
				v = Mathf.Round(v);
			valueField = v;
		}
	}

	public class Scrollbar : Selectable
	{
		float valueField;

		/// <summary>The scroll position, from 0 to 1.</summary>
		public float value
		{
			get { return valueField; }
			set { valueField = Mathf.Clamp01(value); }
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public Scrollbar verticalScrollbar { get; set; }
	}

	public class InputField : Selectable
	{
		string textValue = "";

		/// <summary>The most characters the text keeps; 0 is no limit.</summary>
		public int characterLimit { get; set; }

		public string text
		{
			get { return textValue; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit)
					v = v.Substring(0, characterLimit);
				textValue = v;
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData() { }

			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		int valueField;

		public List<OptionData> options { get; set; } = new List<OptionData>();

		/// <summary>The index of the chosen option, kept within the options.</summary>
		public int value
		{
			get { return valueField; }
			set
			{
				if (options.Count == 0)
					return;
				valueField = Mathf.Clamp(value, 0, options.Count - 1);
			}
		}

		public void AddOptions(List<string> texts)
		{
			foreach (string t in texts)
				options.Add(new OptionData(t));
		}
	}
}
