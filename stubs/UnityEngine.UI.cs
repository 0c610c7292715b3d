// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): texts,
// images and buttons, their click events and pointer events. A Text prints "Name: text" when its
// text changes, as the screen would show it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() {
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		public static EventSystem current = new EventSystem();
		public GameObject currentSelectedGameObject;
	}

	public class PointerEventData {
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI {
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		string value = "";
		public TextAnchor alignment;
		public string text {
			get => value;
			set {
				if (this.value == value) return;
				this.value = value;
				Console.WriteLine(name + ": " + value);
			}
		}
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Button : Behaviour {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		internal override void OnCopied() { onClick = new ButtonClickedEvent(); }
		public void Select() { EventSystem.current.currentSelectedGameObject = gameObject; }
	}
}
