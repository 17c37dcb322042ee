using System;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>
  /// Creates the screens and the screen controller, and carries out what the screens ask for.
  /// </summary>
  public class ScreensInitPart : IDisposable {
    public readonly Subject<ScreenEvent> eventStream = new Subject<ScreenEvent>();
    public readonly ScreenController sc;
    readonly DisposableTracker tracker = new DisposableTracker();

    public ScreensInitPart(ScreensBinding screens, DataCollectionAllowed dataCollectionAllowed) {
      sc = new ScreenController(screens.background);
      eventStream.subscribe(tracker, sc.handle);
      var dialogFactory = F.lazy(() => new DialogFactory(screens.dialog, screens.transform));
      var about = new AboutScreen.Init(screens.about, eventStream, dataCollectionAllowed, dialogFactory);
      about.disable();
      screens.aboutButton.onClick.subscribe(tracker, _ => sc.goToNextScreen(about));
    }

    public void Dispose() => tracker.Dispose();
  }
}
