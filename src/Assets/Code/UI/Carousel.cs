using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.Swiping;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>
  /// Pages through its elements, one page per element: only the current page's element shows.
  /// Pages clamp at the ends.
  /// </summary>
  public class Carousel : MonoBehaviour {
    readonly List<GameObject> elements = new List<GameObject>();
    readonly IRxRef<int> _page = RxRef.a(0);

    public IRxVal<int> page => _page;
    public readonly IRxRef<int> pageCount = RxRef.a(0);

    /// <summary>Lets edit change the elements; without keepPage it starts again from the first page.</summary>
    public void editElements(Action<List<GameObject>> edit, bool keepPage) {
      edit(elements);
      setPage(keepPage ? _page.value : 0);
    }

    public void prevPage() => setPage(_page.value - 1);
    public void nextPage() => setPage(_page.value + 1);

    /// <summary>A finger moving left pulls the next page in.</summary>
    public void handleCarouselSwipe(SwipeDirection direction) {
      if (direction == SwipeDirection.Left) nextPage(); else prevPage();
    }

    void setPage(int page) {
      _page.value = Mathf.Clamp(page, 0, Mathf.Max(0, pageCount.value - 1));
      for (var i = 0; i < elements.Count; i++) elements[i].SetActive(i == _page.value);
    }
  }
}
