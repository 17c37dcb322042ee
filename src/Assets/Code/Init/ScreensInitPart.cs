using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.MiniGames;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  /// <summary>
  /// Creates the screens and the screen controller, and carries out what the screens ask for.
  /// </summary>
  public class ScreensInitPart : IDisposable {
    /// <summary>Makes the mini-games tile under the parent: its button and its clicks.</summary>
    public delegate Tpl<WorldButton, com.beltelor.LORVARELLib.Reactive.IObservable<Unit>> CreateMiniGamesWorldFn(Transform parent);

    public readonly Subject<ScreenEvent> eventStream = new Subject<ScreenEvent>();
    public readonly ScreenController sc;
    /// <summary>The car picked last (the race it is for is not in the files).</summary>
    public readonly IRxRef<Option<CarsSkinModel>> selectedCar = RxRef.a(F.none<CarsSkinModel>());
    readonly DisposableTracker tracker = new DisposableTracker();
    readonly ScreensBinding screens;
    readonly LoadingCoverBinding.Init loading;

    public ScreensInitPart(
      ScreensBinding screens, DataCollectionAllowed dataCollectionAllowed, ImmutableArray<WorldModel> worlds,
      LORVARELAnalytics analytics
    ) {
      this.screens = screens;
      loading = new LoadingCoverBinding.Init(screens.loadingCover, new Sprite { name = "LoadingText" });
      sc = new ScreenController(screens.background);
      eventStream.subscribe(tracker, sc.handle);
      var dialogFactory = F.lazy(() => new DialogFactory(screens.dialog, screens.transform));
      var about = new AboutScreen.Init(screens.about, eventStream, dataCollectionAllowed, dialogFactory);
      about.disable();
      screens.aboutButton.onClick.subscribe(tracker, _ => sc.goToNextScreen(about));
      createWorldScreens(screens, worlds, analytics);
    }

    /// <summary>
    /// World select first, with the mini-games tile; a world's click opens a car select screen made
    /// for it.
    /// </summary>
    void createWorldScreens(ScreensBinding screens, ImmutableArray<WorldModel> worlds, LORVARELAnalytics analytics) {
      // The pointer a game controller moves: none moves on this platform, so it stays off the screen.
      var mouse = RxVal.cached(new ScreenPosition(new Vector2(-1, -1)));
      CreateMiniGamesWorldFn createMiniGamesWorld = parent => {
        var tile = UnityEngine.Object.Instantiate(screens.miniGamesTile, parent, false);
        var click = tile.gameObject.uiClick();
        click.subscribe(tile.gameObject, _ => openMemory(worlds));
        return F.t(tile, click);
      };
      var worldSelect = new WorldSelectScreen.Init(screens.worldSelect, worlds, null, mouse, createMiniGamesWorld.some());
      tracker.track(worldSelect);
      worldSelect.worldClick.subscribe(tracker, world => {
        var carSelect = UnityEngine.Object.Instantiate(screens.carSelect, screens.transform, false).createScreen(
          world, null, Future<LORVARELAds>.unfulfilled, analytics, F.none_, null, mouse, F.none_, RxVal.cached(false)
        );
        carSelect.carClick.subscribe(carSelect.gameObject, car => {
          selectedCar.value = car.some();
          Debug.Log($"selected car: {car.prefab.title}");
        });
        // Each visit makes its own screen, so the one left is destroyed.
        carSelect.backClick.subscribe(carSelect.gameObject, _ => {
          eventStream.push(ScreenEventBackClicked.default_);
          UnityEngine.Object.Destroy(carSelect.gameObject);
        });
        sc.goToNextScreen(carSelect);
      });
      sc.goToNextScreen(worldSelect);
    }

    /// <summary>
    /// Loads the memory scene behind the loading cover and opens its screen with the worlds' cars
    /// that support mini games; if they are too few, logs why and unloads the scene.
    /// </summary>
    void openMemory(ImmutableArray<WorldModel> worlds) {
      var cars = worlds.SelectMany(world => world.carsSkinModels.a).Select(model => model.prefab)
        .Where(car => car.supportsMiniGames).ToImmutableList().toNonEmpty();
      if (cars.isNone) { Log.d.error("No car supports mini games"); return; }
      loading.startedLoading();
      screens.memoryScene.load(LoadSceneMode.Additive).onComplete(binding => {
        MemoryScreenBinding.Init.create(cars.get, binding, eventStream, screens.memoryScene, loading).voidFold(
          error => { Log.d.error(error.message, error.context); screens.memoryScene.unload(); },
          sc.goToNextScreen
        );
        loading.finishedLoading();
      });
    }

    public void Dispose() => tracker.Dispose();
  }
}
