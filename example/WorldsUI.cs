/*
 * Sets up the worlds and the screens used to choose them. Two CarsGroup assets, Meadow and Desert,
 * are set on the MainController, and each car comes from Cars.car with its stats and unlock stars
 * added. The world select screen is built inside the UI canvas. The car select screen and the
 * mini-games tile are separate roots that ScreensInitPart instantiates. All three are stored on
 * the ScreensBinding.
 */
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using Assets.Code.UI;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Swiping;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.UI;
using static Example.SettingsUI;

namespace Example {
  /// <summary>
  /// The worlds and their cars, the world select screen with its controller scrolling, and the car
  /// select prefab.
  /// </summary>
  public static class WorldsUI {
    public static void build(Transform ui, ScreensBinding screens, MainController main) {
      // Meadow holds three cars and Desert two. The Racer needs 10 stars and the Monster truck 6.
      // The Monster truck is set not to support mini games, so openMemory, which keeps only cars
      // that do, leaves it out.
      main.set("worlds", new[] {
        world("Meadow", car("Jeep", "jeep", 3, 8, 2, 0.6f), car("Tractor", "tractor", 2, 5, 1, 0.9f),
          car("Racer", "racer", 6, 12, 3, 0.4f, unlockStars: 10)),
        world("Desert", car("Buggy", "buggy", 4, 9, 3, 0.5f), car("Monster truck", "monster", 3, 7, 2, 0.8f, unlockStars: 6).set("_supportsMiniGames", false))
      });
      screens.worldSelect = worldSelect(ui);
      screens.carSelect = carSelect();
      screens.miniGamesTile = worldButton("MiniGames", "Mini games", null);
      EngineLoop.markAsset(screens.miniGamesTile.gameObject);
    }

    static CarsGroup world(string name, params CarBinding[] cars) {
      var group = ScriptableObject.CreateInstance<CarsGroup>().set("_cars", cars);
      group.name = name;
      return group;
    }

    /// <summary>
    /// car("Jeep", "jeep", 3, 8, 2, 0.6f) gives an asset named Jeep whose sprites sit at
    /// CarSprites/jeep, with acceleration 3, maxSpeed 8, tilt 2, wheelsFriction 0.6 and a button
    /// sprite named "jeep button".
    /// </summary>
    static AdvancedCarBinding car(
      string title, string id, float acceleration, float maxSpeed, float tilt, float friction, int unlockStars = 0
    ) => Cars.car<AdvancedCarBinding>(title, title, id).set("_unlockStars", unlockStars).set("_stats", new CarAdvancedStats {
      acceleration = acceleration, maxSpeed = maxSpeed, tilt = tilt, wheelsFriction = friction,
      buttonImage = new Sprite { name = $"{id} button" }
    });

    static RectTransform sized(GameObject go, float width, float height) {
      // The cast holds because Editor.ui always creates objects with a RectTransform.
      var t = (RectTransform) go.transform;
      t.sizeDelta = new Vector2(width, height);
      return t;
    }

    static WorldSelectScreen worldSelect(Transform ui) {
      var screen = Editor.ui("WorldSelect", ui);
      var view = Editor.ui("Worlds", screen.transform, typeof(CustomScrollRect));
      var scroll = view.GetComponent<CustomScrollRect>();
      scroll.viewport = sized(view, 1600, 600);
      // The grid is as wide as its layout makes it for the worlds' buttons.
      var grid = Editor.ui("Grid", view.transform);
      // The content is 1800 wide against a viewport of 1600, leaving 200 to scroll, and a
      // normalized position of 0 starts at the left edge.
      scroll.content = sized(grid, 1800, 600);
      scroll.horizontalNormalizedPosition = 0;
      // The template button sits in the grid itself.
      var template = worldButton("WorldButton", "", grid.transform);
      // Shown by the purchases part, which is not in the files.
      var buyAll = button("BuyAll", "Buy all", screen.transform);
      buyAll.gameObject.SetActive(false);
      // The controller scrolling object sits under the UI canvas rather than under the screen, and
      // covers the full 1920 by 1080.
      var scrolling = Editor.ui("ControllerScrolling", ui, typeof(ControllerScrollingGameObject));
      sized(scrolling, 1920, 1080);
      return screen.AddComponent<WorldSelectScreen>().set("grid", grid).set("button", template)
        .set("noAdsObjectsToDisable", new GameObject[0]).set("buyAll", buyAll).set("customScrollRect", scroll)
        .set("controllerScrolling", scrolling.GetComponent<ControllerScrollingGameObject>());
    }

    /// <summary>
    /// The label goes into Number under Inner, and Inner is also stored as the inner element.
    /// </summary>
    static WorldButton worldButton(string name, string label, Transform parent) {
      var button = Editor.ui(name, parent, typeof(Image), typeof(UIClickForwarder));
      var inner = Editor.ui("Inner", button.transform);
      return button.AddComponent<WorldButton>().set("number", text("Number", label, inner.transform)).set("_innerElement", inner.transform);
    }

    static CarSelectScreenAdvanced carSelect() {
      // The SwipeMonoBehaviour on this root is what Host.swipe finds and what the screen's swipe
      // field gets; as a separate root, it is instantiated anew for each world click.
      var screen = Editor.ui("CarSelect", null, typeof(SwipeMonoBehaviour));
      EngineLoop.markAsset(screen);
      var carousel = Editor.ui("Carousel", screen.transform, typeof(Carousel));
      var car = Editor.ui("Car", carousel.transform, typeof(Image));
      var display = car.AddComponent<CarSpritesDisplay>().set("carNames", new[] { text("Title", "", car.transform) })
        .set("iconParent", Editor.ui("Icon", car.transform).transform).set("loading", new UnityOptionGameObject());
      // The four stat sliders are named Acceleration, MaxSpeed, Tilt and Grip, and are set as
      // stat1 to stat4 in that order.
      Slider slider(string name) => Editor.ui(name, screen.transform, typeof(Slider)).GetComponent<Slider>();
      return screen.AddComponent<CarSelectScreenAdvanced>()
        .set("carousel", carousel.GetComponent<Carousel>()).set("button", display)
        .set("centerButton", Editor.ui("Center", screen.transform, typeof(UIClickForwarder)).GetComponent<UIClickForwarder>())
        .set("prevButton", button("Prev", "<", screen.transform)).set("nextButton", button("Next", ">", screen.transform))
        .set("playButton", button("Play", "Play", screen.transform).gameObject)
        .set("locked", Editor.ui("Locked", screen.transform, typeof(Image))).set("requiredStars", text("Stars", "", screen.transform))
        .set("stat1", slider("Acceleration")).set("stat2", slider("MaxSpeed")).set("stat3", slider("Tilt"))
        .set("stat4", slider("Grip")).set("swipe", screen.GetComponent<SwipeMonoBehaviour>())
        .set("back", button("CarSelectBack", "Back", screen.transform));
    }
  }
}
