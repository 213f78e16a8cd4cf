// Stands in for the Unity engine: UI components (Text, Image, Button, Toggle, ScrollRect). Drawing is dropped.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		/// <summary>
		/// Leaves the size unchanged in this stub, unlike Unity, which resizes the image to its
		/// sprite's pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		public Animator animator { get { return GetComponent<Animator>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; } = new ToggleEvent();
		bool _isOn;

		/// <summary>A change raises onValueChanged.</summary>
		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value) return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : MonoBehaviour { }
}
