/*
 * Finds the house-ad settings asset through Resources and, if it exists, builds the ad controller
 * from it. tryLoadController loads the asset, reads the platform package manager and calls
 * createFallbackController. That method instantiates the controller prefab, keeps only the ads
 * whose Android SKU is not already installed, and hands them to FallbackAdsController.Init. Each
 * step runs inside a named timing frame scope.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Filesystem;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Platform;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace com.beltelor.LORVARELGame.FallbackAds {
  /// <summary>
  /// Asset found through Resources that lists the house ads and the controller prefab to spawn.
  /// </summary>
  public class FallbackAdsModule : ScriptableObject {
    /// <summary>
    /// The editor paths reuse the runtime folder and asset names under the generated resources
    /// directory.
    /// </summary>
    public static readonly PathStr
      resourcesRuntimeSubDir = PathStr.a(nameof(FallbackAdsModule)),
      resourcesRuntimeInterstitialSubDir = PathStr.a("FallbackInterstitials"),
      resourcesEditorInterstitialSubDir = BuildPaths.GENERATED_RESOURCES_DIR / (string) resourcesRuntimeInterstitialSubDir,
      resourcesEditorSubDir = BuildPaths.GENERATED_RESOURCES_DIR / $"{nameof(FallbackAdsModule)}.asset";

    // @formatter:off
    [NotNull] [FormerlySerializedAs("fallbackController")]
    public FallbackAdsController fallbackControllerPrefab;
    /// <summary>
    /// Ads for games already installed are filtered out at creation, so if every listed game is
    /// installed the controller gets no show function.
    /// </summary>
    [NotNull] public FallbackInterstitialRuntime[] interstitials;
    // @formatter:on

    public static PathStr interstitialEditorPath(string androidSku) => resourcesEditorInterstitialSubDir / $"{androidSku}.asset";
    /// <summary>
    /// The runtime path has no extension, as Resources loading expects, while the editor path adds
    /// .asset.
    /// </summary>
    public static PathStr interstitialRuntimePath(string androidSku) => resourcesRuntimeInterstitialSubDir / androidSku;

    public FallbackAdsController.Init createFallbackController(
      IPlatformPackageManager packageManager, Analytics.LORVARELAnalytics analytics, ITiming timing
    ) {
      FallbackAdsController fallback;
      using (timing.frameScope("view")) {
        fallback = Instantiate(fallbackControllerPrefab);
      }

      IEnumerable<FallbackInterstitialRuntime> interstitials;
      using (timing.frameScope("notInstalledGames")) {
        // Where is deferred, so hasAppInstalled actually runs when Init copies the list into an
        // immutable list, which falls inside the "init" scope rather than this one.
        interstitials =
          this.interstitials.Where(interstitial => !packageManager.hasAppInstalled(interstitial.androidSKU));
      }

      using (timing.frameScope("init")) {
        return new FallbackAdsController.Init(fallback, interstitials, analytics);
      }
    }

    public static Option<FallbackAdsController.Init> tryLoadController(Analytics.LORVARELAnalytics analytics, ITiming timing) {
      Option<FallbackAdsModule> modules;
      using (timing.frameScope("load")) {
        // A missing asset gives None, so the game runs without house ads.
        modules = Resources.Load<FallbackAdsModule>(resourcesRuntimeSubDir.unityPath).opt();
      }
      using (timing.frameScope("create")) {
        return modules.map(module => {
          IPlatformPackageManager packageManager;
          using (timing.frameScope("pm")) {
            // The package manager is only read when the module asset was found.
            packageManager = PlatformPackageManager.packageManager;
          }
          return module.createFallbackController(packageManager, analytics, timing);
        });
      }
    }
  }
}
