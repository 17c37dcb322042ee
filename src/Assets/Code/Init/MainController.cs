using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.FallbackAds;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The game's start: the engine starts it with the main scene's references, and it creates the
  /// game's parts and wires them together. What it creates lives as long as it does.
  /// </summary>
  public class MainController : MonoBehaviour, IMB_Start, IMB_OnDestroy {
    [SerializeField, NotNull] ScreensBinding screensBinding;
    /// <summary>The worlds: each one's cars are a group.</summary>
    [SerializeField, NotNull] CarsGroup[] worlds;
    readonly DisposableTracker tracker = new DisposableTracker();

    public ScreensInitPart screens { get; private set; }

    public void Start() {
      // The memory game's replay loads its scene alone: the main scene stays.
      DontDestroyOnLoad(gameObject);
      var analytics = new LORVARELAnalytics();
      foreach (var fallbackAds in FallbackAdsModule.tryLoadController(analytics, new Timing())) tracker.track(fallbackAds);
      screens = new ScreensInitPart(screensBinding, new DataCollectionAllowed(true), worlds.Select(w => new WorldModel(w)).ToImmutableArray(), analytics);
      tracker.track(screens);
    }

    public void OnDestroy() => tracker.Dispose();
  }
}
