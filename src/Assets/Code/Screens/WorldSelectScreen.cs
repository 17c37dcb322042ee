/*
 * Builds the world selection screen: the serialized component holds the scene references, and its
 * nested Init wires them up at runtime. The constructor clones the template button once per world
 * and forwards each button's click as that world on worldClick. Controller scrolling is on only
 * while the screen is entered and the scroll content does not fit horizontally. An optional
 * mini-games world bounce animation plays on enter and pauses on disable. Dispose releases the
 * tracked subscription and the scrolling init.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.UI;
using DG.Tweening;
using JetBrains.Annotations;
using TypeSafe;
using UnityEngine;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.UI;
using F = com.beltelor.LORVARELLib.Functional.F;

namespace Assets.Code.Screens
{
  public class WorldSelectScreen : ScreenBehaviour {
    [UnityEngine.SerializeField, NotNull] GameObject grid;
    [UnityEngine.SerializeField, NotNull] WorldButton button;
    [UnityEngine.SerializeField, NotNull] GameObject[] noAdsObjectsToDisable;
    [UnityEngine.SerializeField, NotNull] UIClickForwarder buyAll;
    [UnityEngine.SerializeField, NotNull] ControllerScrollingGameObject controllerScrolling;
    [UnityEngine.SerializeField, NotNull] CustomScrollRect customScrollRect;

    public class Init : DefaultScreen, Unlock.IHasBuyWholeGameButton, IDisposable {
      private readonly WorldSelectScreen backing;
      /// <summary>
      /// Starts false, so controller scrolling stays off until onEnter sets it.
      /// </summary>
      private readonly IRxRef<bool> controllerScrollingEnabled = RxRef.a(false);
      private readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();
      private readonly DisposableTracker tracker = new DisposableTracker();

      public UIClickForwarder buyAllContent => backing.buyAll;
      public bool buyAllContentActive {
        get { return buyAllContent.gameObject.activeSelf; }
        set { buyAllContent.gameObject.SetActive(value); }
      }
      public bool buyAllContentHasPrice => false;

      public Observable<WorldModel> worldClick => _worldClick;
      private readonly Option<Tweener> miniGamesWorldAnimation;

      public Init(
        WorldSelectScreen backing, ImmutableArray<WorldModel> worlds, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse, Option<ScreensInitPart.CreateMiniGamesWorldFn> createMiniGamesWorldFn
      ) : base(ScreensEnum.WorldSelect) {
        this.backing = backing;
        var controllerScrollingInit = new ControllerScrollingGameObject.Init(
          backing.controllerScrolling, canvasCamera, mouse, backing.customScrollRect.some()
        );
        // Scrolling is enabled only when shown is true and fits is false; shown true with fits
        // true, or shown false, both give false.
        RxValOps.zip(
          controllerScrollingEnabled, backing.customScrollRect.contentFitsHorizontal, (shown, fits) => shown && !fits
        ).subscribe(tracker, controllerScrollingInit.setEnabled);
        tracker.track(controllerScrollingInit);
        miniGamesWorldAnimation = createMiniGamesWorldFn.map(fn => {
          var tweener = fn.Invoke(backing.grid.transform)._1;
          // The animation is created paused, so it runs only between onEnter and disable.
          return WorldButton.Init.createWorldBounceAnimation(tweener.innerElement).Pause();
        });
        
        for (int i = 0; i < worlds.Length; i++) {
          var instance = Instantiate(backing.button, backing.grid.transform, false);
          instance.gameObject.SetActive(true);

          // The world is copied into a local so each click closure keeps its own world instead of
          // reading the shared loop variable i when it runs.
          var currentWorld = worlds[i];
          // Buttons are numbered from one: the world at index 0 gets 1, the world at index 4 gets
          // 5.
          var init = new WorldButton.Init(instance, currentWorld, i + 1);
          init.onClick.subscribe(
            backing.gameObject, _ => _worldClick.push(currentWorld)
          );
        }
        // The template is hidden after cloning, so only the clones stay visible in the grid.
        backing.button.gameObject.SetActive(false);
      }

      public override void onEnter() {
        base.onEnter();
        controllerScrollingEnabled.value = true;
        foreach (var tweener in miniGamesWorldAnimation) tweener.Play();
      }

      public override void disable() {
        controllerScrollingEnabled.value = false;
        foreach (var tweener in miniGamesWorldAnimation) tweener.Pause();
        base.disable();
      }

      public void disableNoAds() {
        foreach (var go in backing.noAdsObjectsToDisable) go.SetActive(false);
      }

      public void Dispose() => tracker.Dispose();
      public override GameObject gameObject => backing.gameObject;
    }
  }
}
