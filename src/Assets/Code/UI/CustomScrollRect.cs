using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>A scroll rect that tells whether its content fits the viewport's width.</summary>
  public class CustomScrollRect : ScrollRect {
    readonly IRxRef<bool> _contentFitsHorizontal = RxRef.a(true);

    public IRxVal<bool> contentFitsHorizontal { get {
      refresh();
      return _contentFitsHorizontal;
    } }

    // The layout may resize the content on any frame.
    void Update() => refresh();

    void refresh() => _contentFitsHorizontal.value = content.rect.width <= viewport.rect.width;
  }
}
