using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>
  /// Lets a game controller's pointer scroll a list: while the pointer rests in the left or right
  /// edge of this object's rect, the scroll rect moves that way. It works and shows only while
  /// enabled.
  /// </summary>
  public class ControllerScrollingGameObject : MonoBehaviour {
    /// <summary>The part of the width, at each side, where the pointer scrolls.</summary>
    [SerializeField] float edge = 0.15f;
    /// <summary>Normalized scroll position per second.</summary>
    [SerializeField] float speed = 0.5f;
    Action onUpdate;

    void Update() => onUpdate?.Invoke();

    public class Init : IDisposable {
      readonly ControllerScrollingGameObject backing;

      public Init(
        ControllerScrollingGameObject backing, Camera camera, IRxVal<ScreenPosition> mouse,
        Option<CustomScrollRect> scrollRect
      ) {
        this.backing = backing;
        var rectTransform = (RectTransform) backing.transform;
        backing.onUpdate = () => {
          RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, mouse.value.position, camera, out var p);
          var rect = rectTransform.rect;
          var x = (p.x - rect.x) / rect.width;
          if (x < 0 || x > 1 || p.y < rect.y || p.y > rect.y + rect.height) return;
          var direction = x < backing.edge ? -1 : x > 1 - backing.edge ? 1 : 0;
          foreach (var s in scrollRect) s.horizontalNormalizedPosition += direction * backing.speed * Time.deltaTime;
        };
      }

      public void setEnabled(bool enabled) => backing.gameObject.SetActive(enabled);
      public void Dispose() => backing.onUpdate = null;
    }
  }
}
