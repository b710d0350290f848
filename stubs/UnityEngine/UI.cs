// Stand-in for the Unity engine (UI): plain, headless.
// Nothing is drawn; the host drives the controls.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	// Setting isOn to a new value fires onValueChanged.
	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool state;

		public bool isOn { get => state; set { if (state == value) return; state = value; onValueChanged.Invoke(value); } }
	}

	// value is kept between 0 and maxValue; a change fires onValueChanged.
	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		float max = 1f, current;

		public float maxValue { get => max; set { max = value; this.value = current; } }

		public float value
		{
			get => current;
			set
			{
				var v = Mathf.Clamp(value, 0f, max);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public delegate char OnValidate(string text, int charIndex, char addedChar);
		public OnValidate onValidateInput;
		public string text = "";
		public bool isFocused { get; private set; }

		// Focuses the field and appends each character as onValidateInput returns it ('\0' drops it).
		public void TypeText(string s)
		{
			isFocused = true;
			foreach (var ch in s)
			{
				char c = onValidateInput != null ? onValidateInput(text, text.Length, ch) : ch;
				if (c != '\0') text += c;
			}
		}
	}
}
