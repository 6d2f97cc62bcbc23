// Stand-in for the Unity engine (not Unity's code): the UI components the scripts use.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
		public Color color = Color.black;
	}

	public class Image : Behaviour
	{
		public enum Type { Simple, Sliced }

		public Sprite sprite;
		public Type type;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Scrollbar : Behaviour
	{
		/// <summary>
		/// This is a plain field here, while Unity's value clamps to 0..1 and fires onValueChanged.
		/// </summary>
		public float value;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		public void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		bool value;

		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		/// <summary> A new value invokes onValueChanged. </summary>
		public bool isOn
		{
			get { return value; }
			set
			{
				if (this.value == value)
					return;
				this.value = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerClick }

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }

		public GameObject currentSelectedGameObject { get; private set; }

		void OnEnable() { current = this; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public System.Collections.Generic.List<Entry> triggers = new System.Collections.Generic.List<Entry>();
	}
}
