// Stands in for Unity UI (UnityEngine.UI): widgets keep their values; nothing is drawn or clicked.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
		public ToggleGroup group { get; set; }
	}

	public class ToggleGroup : Behaviour
	{
		public IEnumerable<Toggle> ActiveToggles()
		{
			return Engine.Live<Toggle>().FindAll(t => t.group == this && t.isOn);
		}
	}

	public class Slider : Selectable
	{
		float current;

		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;

		public float value
		{
			get { return current; }
			set { current = Mathf.Clamp(value, minValue, maxValue); }
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
	}
}
