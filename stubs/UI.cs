// Stands in for Unity UI (UnityEngine.UI): widgets keep their values and raise their change events;
// nothing is drawn or clicked. UnityEvent (UnityEngine.Events) is the event the widgets raise.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent<T0>
	{
		readonly List<Action<T0>> listeners = new List<Action<T0>>();

		public void AddListener(Action<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg)
		{
			foreach (Action<T0> call in listeners)
			{
				call(arg);
			}
		}
	}
}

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
		/// <summary>
		/// Setting it here raises no event and switches no other toggle of the group off, as
		/// Unity's does.
		/// </summary>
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

		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		public float value
		{
			get { return current; }
			set
			{
				float next = Mathf.Clamp(value, minValue, maxValue);
				if (next != current)
				{
					current = next;
					onValueChanged.Invoke(next);
				}
			}
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
		public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
	}
}
