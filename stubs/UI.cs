// Stand-in for UnityEngine.UI and UnityEngine.EventSystems (Unity is not available here): the UI
// components the game reads and writes, and the pointer/drag handler interfaces the host calls.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour {
        protected virtual void OnRectTransformDimensionsChange() {}
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) {}
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler {}

    public interface IPointerClickHandler : IEventSystemHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI {
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform) transform;
    }

    public class Image : Graphic {
        [field: SerializeField] public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic {
        [field: SerializeField] public Texture texture { get; set; }
    }

    public class Text : Graphic {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour {}
    public class Button : Selectable {}

    // The default range, 0 to 1.
    public class Slider : Selectable {
        [SerializeField] float _value;

        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    // Horizontal scrolling only; the content is a child of the viewport.
    public class ScrollRect : UIBehaviour {
        [field: SerializeField] public RectTransform content { get; set; }
        [field: SerializeField] public RectTransform viewport { get; set; }

        // 0: the content's left edge on the viewport's left edge; 1: their right edges together.
        public float horizontalNormalizedPosition {
            get {
                var hidden = content.rect.width - viewport.rect.width;
                return hidden <= 0 ? 0 : (viewport.rect.x - content.rect.x - content.localPosition.x) / hidden;
            }
            // This setter clamps to 0 to 1, unlike Unity, whose setter leaves the value unclamped,
            // so values past the ends push the content beyond its edges.
            set {
                var hidden = Mathf.Max(0, content.rect.width - viewport.rect.width);
                var p = content.localPosition;
                content.localPosition = new Vector3(viewport.rect.x - content.rect.x - Mathf.Clamp01(value) * hidden, p.y, p.z);
            }
        }
    }
}
