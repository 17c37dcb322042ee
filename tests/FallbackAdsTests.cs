/*
 * Drives the fallback interstitial ads through the console and the text commands of the GameTest
 * harness. It checks that the ads take turns and keep their turn across a restart, the delay
 * before Exit appears, that closing unloads the image, the tracked store link and click report
 * behind Download, that a repeated request is dropped and that a failed image load passes the turn
 * on. Two tests build the controller straight from the FallbackAdsModule resource: one with a
 * package manager that reports a game as installed, one with a hand-built prefab whose controller
 * sits above its canvas.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.FallbackAds;
using com.beltelor.LORVARELLib.Platform;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Utilities;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class FallbackAdsTests : GameTest {
    [Fact]
    public void consoleShowsTheNextAdInTurnEvenAfterARestart() {
      var listed = run("console", "console 1");
      Assert.Contains("1. FallbackAdsController/Are there fallback interstitials?", listed);
      Assert.Contains("2. FallbackAdsController/Display fallback interstitial", listed);
      Assert.Contains("interstitials?: True", listed);

      Assert.Contains("Shown, com.lorvarel.trains", run("console 2", "wait 1"));
      Assert.DoesNotContain("Exit", run("show"));
      Assert.Contains("Exit [click]", run("wait 4", "show"));
      run("click Exit", "wait 2");
      start();
      Assert.Contains("Shown, com.lorvarel.planes", run("console", "console 2"));
    }

    [Fact]
    public void exitHidesTheAdAndUnloadsItsImage() {
      run("console", "console 2", "wait 5", "click Exit", "wait 2");
      Assert.DoesNotContain("FallbackInterstitial", run("show"));
      Assert.All(EngineLoop.roots.SelectMany(r => r.GetComponentsInChildren<RawImage>(true)), image => Assert.Null(image.texture));
    }

    [Fact]
    public void downloadOpensTheStoreLinkWithTrackingAndReportsTheClick() {
      var output = run("console", "console 2", "wait 1", "click Download");
      Assert.Contains(
        "open url: http://www.amazon.com/gp/mas/dl/android?p=com.lorvarel.trains&referrer=utm_source%3Dlorvarelcars%26utm_campaign%3Dfallback_ads",
        output
      );
      Assert.Contains("analytics: LORVARELAds_FallbackInterstitial(Clicked, com.lorvarel.trains)", output);
    }

    [Fact]
    public void aSecondRequestIsDroppedAndAMissingImageLetsTheNextAdTry() {
      var output = run("console", "console 2", "console 2", "wait 5", "click Exit", "wait 2", "console 2", "wait 5", "click Exit", "wait 2");
      Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "Shown, com.lorvarel.trains"));
      Assert.Contains("Shown, com.lorvarel.planes", output);

      Assert.Contains("error: Error while loading", run("console", "console 2", "wait 1"));
      Assert.Contains("Shown, com.lorvarel.trains", run("console 2"));
    }

    [Fact]
    public void installedGamesAreLeftOutAndEachAdReportsShownThenClosed() {
      var module = Resources.Load<FallbackAdsModule>("FallbackAdsModule");
      using var ads = module.createFallbackController(new Installed("com.lorvarel.trains"), new LORVARELAnalytics(), new Timing());
      var events = new List<AdEvent>();
      ads.interstitialFn.get(events.Add);
      Assert.Contains("image=com.lorvarel.planes", run("wait 5", "show"));
      run("click Exit", "wait 2");
      Assert.Equal(new[] { AdEvent.Shown, AdEvent.Closed }, events);
    }

    [Fact]
    public void anAdShowsWhenTheControllerSitsOnTheRootAboveItsCanvas() {
      var root = new GameObject("HouseAds");
      EngineLoop.markAsset(root);
      var canvas = Editor.ui("FallbackInterstitial", root.transform, typeof(Canvas));
      var background = Editor.ui("Background", canvas.transform, typeof(Image));
      var image = Editor.ui("Download", background.transform, typeof(RawImage), typeof(UIClickForwarder));
      var module = Resources.Load<FallbackAdsModule>("FallbackAdsModule");
      module.fallbackControllerPrefab = root.AddComponent<FallbackAdsController>()
        .set("interstitialCanvas", canvas.GetComponent<Canvas>())
        .set("downloadGameButton", image.GetComponent<UIClickForwarder>())
        .set("exitButton", Editor.ui("Exit", background.transform, typeof(UIClickForwarder)).GetComponent<UIClickForwarder>())
        .set("imageToDisplay", image.GetComponent<RawImage>())
        .set("interstitialBackground", background.GetComponent<Image>());
      using var ads = module.createFallbackController(PlatformPackageManager.packageManager, new LORVARELAnalytics(), new Timing());
      ads.interstitialFn.get(_ => { });
      Assert.Contains("image=com.lorvarel.trains", run("wait 1", "show"));
    }

    /// <summary>
    /// Reports just the one given package as installed.
    /// </summary>
    class Installed : IPlatformPackageManager {
      readonly string sku;
      public Installed(string sku) { this.sku = sku; }
      public bool hasAppInstalled(string bundleIdentifier) => bundleIdentifier == sku;
    }
  }
}
