using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A clickable toggle that shows its on view or its off view.</summary>
  public abstract class ToggleBinding : MonoBehaviour {
    [SerializeField, NotNull] GameObject onView, offView;

    public IObservable<Unit> uiClick => gameObject.uiClick();

    public void setEnabled(bool enabled) {
      onView.SetActive(enabled);
      offView.SetActive(!enabled);
    }
  }
}
