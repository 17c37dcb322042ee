using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
    /// <summary>Emits on onClick each click the event system delivers to this object.</summary>
    public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
        readonly Subject<Unit> clicks = new Subject<Unit>();

        public IObservable<Unit> onClick => clicks;

        public void OnPointerClick(PointerEventData eventData) => clicks.push(F.unit);
    }
}
