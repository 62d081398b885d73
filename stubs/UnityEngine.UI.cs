// Stand-in for the game engine's UI library (UnityEngine.UI, UnityEngine.EventSystems): images,
// texts, buttons and the pointer events that the host, playing the event system, hands to them.
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
		// Active in the scene and enabled.
		public virtual bool IsActive() {
			return enabled && gameObject.activeInHierarchy;
		}
	}

	public interface IEventSystemHandler {
	}

	public interface IPointerEnterHandler : IEventSystemHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler {
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler {
		void OnPointerUp(PointerEventData eventData);
	}

	public interface ISelectHandler : IEventSystemHandler {
		void OnSelect(BaseEventData eventData);
	}

	public interface IDeselectHandler : IEventSystemHandler {
		void OnDeselect(BaseEventData eventData);
	}

	public class BaseEventData {
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left, Right, Middle }

		public InputButton button;
		public GameObject pointerPress;
	}
}

namespace UnityEngine.UI {
	public class Graphic : EventSystems.UIBehaviour {
		public Color color = Color.white;

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Selectable : EventSystems.UIBehaviour {
		public bool interactable = true;

		public virtual bool IsInteractable() {
			return interactable;
		}
	}

	public class Button : Selectable {
	}
}
