using System;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>
  /// Creates the screens and the screen controller, and carries out what the screens ask for.
  /// </summary>
  public class ScreensInitPart : IDisposable {
    public readonly Subject<ScreenEvent> eventStream = new Subject<ScreenEvent>();
    public readonly ScreenController sc;
    readonly DisposableTracker tracker = new DisposableTracker();

    public ScreensInitPart(ScreensBinding screens) {
      sc = new ScreenController(screens.background);
      eventStream.subscribe(tracker, sc.handle);
    }

    public void Dispose() => tracker.Dispose();
  }
}
