using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components.Swiping {
    /// <summary>The way the finger moved.</summary>
    public enum SwipeDirection { Left, Right }

    /// <summary>
    /// Emits a swipe when a drag ends mostly sideways and at least minDistance (pixels) from where
    /// it began.
    /// </summary>
    public class SwipeMonoBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        [SerializeField] float minDistance = 50;

        readonly Subject<SwipeDirection> swipes = new Subject<SwipeDirection>();
        Vector2 start;

        public IObservable<SwipeDirection> swipe => swipes;

        public void OnBeginDrag(PointerEventData eventData) => start = eventData.position;

        // Unity sends begin and end of a drag only to objects that also handle the drag itself.
        public void OnDrag(PointerEventData eventData) {}

        public void OnEndDrag(PointerEventData eventData) {
            var delta = eventData.position - start;
            if (Mathf.Abs(delta.x) >= minDistance && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                swipes.push(delta.x < 0 ? SwipeDirection.Left : SwipeDirection.Right);
        }
    }
}
