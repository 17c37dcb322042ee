using System.Collections.Generic;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Keeps the screens the player went through: the top one is shown, back returns to the one
  /// below. The menu background shows when the shown screen wants it.
  /// </summary>
  public class ScreenController {
    readonly List<IUsableScreen> screens = new List<IUsableScreen>();
    readonly IRxRef<Option<IUsableScreen>> _active = RxRef.a(F.none<IUsableScreen>());
    public IRxVal<Option<IUsableScreen>> active => _active;

    public ScreenController(GameObject background) {
      _active.subscribe(background, screen => background.SetActive(screen.isNone || screen.get.useBackground));
    }

    public void handle(ScreenEvent evt) {
      if (evt is ScreenEventBackClicked) back();
      else if (evt is ScreenEventChangeToScreen change) goToNextScreen(change.screen);
    }

    public void goToNextScreen(IUsableScreen screen) {
      foreach (var current in _active.value) current.disable();
      screens.Add(screen);
      show(screen);
    }

    void back() {
      if (screens.Count == 0) return;
      var left = screens[screens.Count - 1];
      screens.RemoveAt(screens.Count - 1);
      left.disable();
      foreach (var scene in left.associatedScene) scene.unload();
      _active.value = F.none<IUsableScreen>();
      if (screens.Count > 0) show(screens[screens.Count - 1]);
    }

    void show(IUsableScreen screen) {
      screen.onEnter();
      _active.value = screen.some();
    }
  }
}
