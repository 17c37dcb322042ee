/*
 * Builds the main scene in code and returns its MainController. The fallback ads module and the
 * memory scene are registered before the scene's root exists. The root stays inactive while
 * components are added and their fields filled through Editor.set, and it is activated last, so
 * their lifecycle callbacks see filled fields. The settings and world parts add their own objects
 * under the same UI canvas.
 */
using System.Linq;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using com.beltelor.LORVARELGame.FallbackAds;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;
using static Example.Editor;

namespace Example {
  /// <summary>
  /// The main scene and the assets it reaches, as the editor's files would hold them.
  /// </summary>
  public static class MainScene {
    /// <summary>
    /// The house ads listed for the Amazon store. The third one's image is not among the
    /// Resources, so its turn shows what a missing image does.
    /// </summary>
    public static readonly string[] houseAdSkus = { "com.lorvarel.trains", "com.lorvarel.planes", "com.lorvarel.boats" };

    public static MainController build() {
      // Both registrations happen before any object of the scene is created.
      registerFallbackAds();
      MemoryScene.register();
      var root = new GameObject("Main");
      root.SetActive(false);
      var ui = Editor.ui("UI", root.transform, typeof(Canvas));
      var screens = ui.AddComponent<ScreensBinding>();
      screens.background = Editor.ui("Background", ui.transform, typeof(Image));
      // Scales the Content object against a reference size of 1920 by 1080.
      ui.AddComponent<AspectRatioScalerNew>().set("target", Editor.ui("Content", ui.transform).transform).set("originalWidth", 1920f).set("originalHeight", 1080f);
      SettingsUI.build(ui.transform, screens);
      // Uses the same NAME under which MemoryScene.register put the scene's builder.
      screens.memoryScene = new MemoryGameSceneRef { sceneName = MemoryScene.NAME };
      var cover = Editor.ui("LoadingCover", ui.transform, typeof(Image));
      screens.loadingCover = cover.AddComponent<LoadingCoverBinding>()
        .set("loadingText", Editor.ui("LoadingText", cover.transform, typeof(Image)).GetComponent<Image>())
        .set("progressBar", Editor.ui("ProgressBar", cover.transform, typeof(Slider)).GetComponent<Slider>());
      // MainController is added only after screens is complete, because its field is set here.
      var main = root.AddComponent<MainController>().set("screensBinding", screens);
      // This comes after main exists, because WorldsUI sets main's worlds.
      WorldsUI.build(ui.transform, screens, main);
      root.SetActive(true);
      return main;
    }

    static void registerFallbackAds() {
      // Each SKU becomes an editor entry, and toRuntime converts those entries into the module's
      // runtime interstitials.
      var list = ScriptableObject.CreateInstance<AmazonFallbackInterstitialList>().set(
        "interstitialEditorList",
        houseAdSkus.Select(sku => new AmazonFallbackInterstitialEditor().set("_androidSku", sku)).ToArray()
      );
      var module = ScriptableObject.CreateInstance<FallbackAdsModule>();
      module.interstitials = list.interstitialsEditor.Select(e => e.toRuntime()).ToArray();
      module.fallbackControllerPrefab = fallbackControllerPrefab();
      Resources.register(FallbackAdsModule.resourcesRuntimeSubDir.unityPath, module);
      // Only the first two SKUs get a texture, named after its SKU, at their runtime path.
      foreach (var sku in houseAdSkus.Take(2))
        Resources.register(FallbackAdsModule.interstitialRuntimePath(sku).unityPath, new Texture2D { name = sku });
    }

    static FallbackAdsController fallbackControllerPrefab() {
      // A null parent makes this canvas a root of its own rather than part of the main scene.
      var canvas = ui("FallbackInterstitial", null, typeof(Canvas));
      EngineLoop.markAsset(canvas);
      var background = ui("Background", canvas.transform, typeof(Image));
      ((RectTransform) background.transform).sizeDelta = new Vector2(1920, 1080);
      var image = ui("Download", background.transform, typeof(RawImage), typeof(UIClickForwarder));
      var exit = ui("Exit", background.transform, typeof(Image), typeof(UIClickForwarder));
      return canvas.AddComponent<FallbackAdsController>()
        .set("interstitialCanvas", canvas.GetComponent<Canvas>())
        .set("downloadGameButton", image.GetComponent<UIClickForwarder>())
        .set("exitButton", exit.GetComponent<UIClickForwarder>())
        .set("imageToDisplay", image.GetComponent<RawImage>())
        .set("interstitialBackground", background.GetComponent<Image>());
    }
  }
}
