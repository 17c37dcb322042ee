/*
 * Tests car bindings and the helpers around them: validation messages, loading sprites from
 * Resources both at once and in the background, per-car unlocks that survive start(), the sprite
 * display's loading, priority and sorting, the enemy-contact disabler, window scaling, turbo
 * particles and the loading cover. Time moves only through steps, which runs one engine frame per
 * count, so each frame-based delay in these tests is traced in whole frames. Some tests drive the
 * game by text commands through run and check what it prints.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class CarsTests : GameTest {
    /// <summary>
    /// Every frame lasts Host.FRAME. Background loads and frame counters only advance here, so the
    /// counts passed in below are the exact frame budgets the assertions depend on.
    /// </summary>
    static void steps(int n) { for (var i = 0; i < n; i++) EngineLoop.step(Host.FRAME); }
    /// <summary>
    /// The first argument becomes _uniqueIdentifier and the second _title, as the validation
    /// messages below show.
    /// </summary>
    static CarBinding car(string id, string title = "Fire truck") => Cars.car<CarBinding>(id, title, id);

    /// <summary>
    /// Each bad field gives exactly one message, title before identifier. Empty reads as null or
    /// empty, and surrounding spaces read as needing trimming, so " bus" with an empty title gives
    /// two messages and "truck" with the default title gives none.
    /// </summary>
    [Fact]
    public void validationReportsOneErrorPerField() {
      Assert.Equal(
        new[] { "_title is null or empty", "_uniqueIdentifier ( bus) needs trimming!" },
        car(" bus", "").onObjectValidate(null).Select(e => e.message)
      );
      Assert.Equal(new[] { "_title ( Bus ) needs trimming!", "_uniqueIdentifier is null or empty" },
        car("", " Bus ").onObjectValidate(null).Select(e => e.message));
      Assert.Empty(car("truck").onObjectValidate(null));
    }

    [Fact]
    public void spritesLoadFromResourcesOrFailByThrowingOrLoggingAndNeverCompleting() {
      var truck = car("truck");
      Assert.Equal("truck", truck.loadCarSprites().name);
      var (request, future) = truck.loadCarSpritesAsync();
      steps(1);
      Assert.True(request.isDone);
      Assert.Equal(truck.loadCarSprites(), future.toRxVal().value.get);

      // Only the identifier is set, and nothing exists at its resource path.
      var ghost = ScriptableObject.CreateInstance<CarBinding>().set("_uniqueIdentifier", "ghost");
      Assert.Throws<InvalidOperationException>(() => ghost.loadCarSprites());
      var ghostFuture = ghost.loadCarSpritesAsync()._2;
      Assert.Contains("error: No CarSprites in Resources at 'CarSprites/ghost'", run("wait 1"));
      Assert.True(ghostFuture.toRxVal().value.isNone);
    }

    [Fact]
    public void groupListsItsCarsAndAnUnlockIsKeptPerCarAcrossARestart() {
      var cars = new[] { car("truck"), car("bus") };
      Assert.Equal(cars, ScriptableObject.CreateInstance<CarsGroup>().set("_cars", cars).cars);
      Assert.Same(CarsSkinModel.a(cars[0]), CarsSkinModel.a(cars[0]));
      CarsSkinModel.a(cars[0]).unlock();
      start();
      Assert.True(CarsSkinModel.a(car("truck")).isUnlocked.value);
      Assert.False(CarsSkinModel.a(car("bus")).isUnlocked.value);
    }

    [Fact]
    public void displayLoadsTheCarInTheBackgroundAndPlacesItOnTheUILayer() {
      var go = Editor.ui("Display", null);
      var icon = Editor.ui("Icon", go.transform).transform;
      var loading = Editor.ui("Loading", go.transform);
      var name = Editor.ui("Name", go.transform, typeof(Text)).GetComponent<Text>();
      var display = go.AddComponent<CarSpritesDisplay>().set("carNames", new[] { name })
        .set("iconParent", icon).set("loading", new UnityOptionGameObject(loading));
      // The request is private, so it is read by reflection to check the priority the display
      // gives its ResourceRequest.
      var request = typeof(CarSpritesDisplay).GetField("request", BindingFlags.NonPublic | BindingFlags.Instance);
      ResourceRequest current() => ((IRxVal<Option<ResourceRequest>>) request.GetValue(display)).value.get;
      display.setCar(car("truck"));
      display.showCarSprite.value = true;
      // While the display is visible, low priority starts the load at 1 and turning highPriority
      // on makes the current request 2 without another frame.
      display.highPriority.value = false;
      steps(1);
      Assert.Equal("Fire truck", name.text);
      Assert.True(loading.activeSelf);
      Assert.Equal(1, current().priority);
      display.highPriority.value = true;
      Assert.Equal(2, current().priority);

      // The second frame finishes the load: the instance sits under iconParent at scale 15, raised
      // 7.5, on the UI layer, and loading is hidden.
      steps(1);
      var instance = icon.GetChild(0);
      Assert.False(loading.activeSelf);
      Assert.Equal((Vector3.one * 15, new Vector3(0, 7.5f), SRLayers.UI.index), (instance.localScale, instance.localPosition, instance.gameObject.layer));
      var renderers = instance.GetComponentsInChildren<SpriteRenderer>();
      Assert.All(renderers, r => Assert.Equal(SRSortingLayers.Car.id, r.sortingLayerID));
      // The sorting orders follow the last offset set, 5, with the two renderers at 5 and 6, and
      // show no trace of the earlier 3.
      display.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(SRSortingLayers.Car, 3);
      display.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(SRSortingLayers.Car, 5);
      Assert.Equal(new[] { 5, 6 }, renderers.Select(r => r.sortingOrder));

      // Two frames after a car change, only the bus clone remains under the icon.
      display.setCar(car("bus", "Bus"));
      steps(2);
      Assert.Equal("bus(Clone)", Assert.Single(icon.GetComponentsInChildren<CarSprites>()).name);
      // Hiding the display removes the instance one frame later.
      display.showCarSprite.value = false;
      steps(1);
      Assert.Equal(0, icon.childCount);
      // A request made while visible drops to priority 0 as soon as the display hides, with no
      // frame in between.
      display.showCarSprite.value = true;
      var hidden = current();
      display.showCarSprite.value = false;
      Assert.Equal(0, hidden.priority);
    }

    /// <summary>
    /// A frame touching only UI breaks the run: after 2 Enemy frames and 1 UI frame, the count
    /// restarts, and the third Enemy_Wheel or Enemy frame reaches collisionFrames 3. Off means
    /// floaters inactive and triggers active. The floaters stay off through 5 more frames, are kept
    /// off while the triggers body still touches an enemy wheel, and come back one frame after that
    /// contact clears.
    /// </summary>
    [Fact]
    public void enemyContactsTurnTheFloatersOffForAWhile() {
      var go = new GameObject("Car");
      var floaters = new GameObject("Floaters");
      var triggers = new GameObject("Triggers").AddComponent<Rigidbody2D>();
      triggers.gameObject.SetActive(false);
      var disabler = go.AddComponent<CollisionWithEnemyDisabler>();
      (disabler.body, disabler.floaters, disabler.triggers) = (go.AddComponent<Rigidbody2D>(), floaters, triggers);
      (disabler.collisionFrames, disabler.disabledFrames) = (3, 5);
      void touching(int layers, int frames, bool disabled) {
        disabler.body.touchingLayers = layers;
        steps(frames);
        Assert.Equal((!disabled, disabled), (floaters.activeSelf, triggers.gameObject.activeSelf));
      }
      touching(SRLayers.Enemy.mask, 2, false);
      touching(SRLayers.UI.mask, 1, false);
      touching(SRLayers.Enemy_Wheel.mask, 2, false);
      touching(SRLayers.Enemy.mask, 1, true);
      touching(0, 4, true);
      triggers.touchingLayers = SRLayers.Enemy_Wheel.mask;
      touching(0, 3, true);
      triggers.touchingLayers = 0;
      touching(0, 1, false);
    }

    /// <summary>
    /// At 960x720 the content is drawn at half scale, while at 3840x1080 show prints Content with
    /// no scale after it.
    /// </summary>
    [Fact]
    public void aResizedWindowScalesTheContentToFitTheReferenceSize() {
      Assert.Contains("Content scale=0.5", run("resize 960 720", "show"));
      Assert.Contains("Content\n", run("resize 3840 1080", "show"));
    }

    [Fact]
    public void turboParticlesEmitOnlyWhenTurnedOn() {
      var go = new GameObject("Turbo");
      go.SetActive(false);
      var particles = new[] { go.AddComponent<ParticleSystem>(), go.AddComponent<ParticleSystem>() };
      var turbo = go.AddComponent<RCTurboParticles>().set("particles", particles);
      go.SetActive(true);
      Assert.All(particles, p => Assert.False(p.emission.enabled));
      turbo.setEmission(true);
      Assert.All(particles, p => Assert.True(p.emission.enabled));
    }

    [Fact]
    public void loadingCoverShowsUntilTheLastLoadFinishesAndLogsMisuse() {
      var go = Editor.ui("Cover", null, typeof(LoadingCoverBinding));
      var bar = Editor.ui("Bar", go.transform, typeof(Slider)).GetComponent<Slider>();
      var cover = new LoadingCoverBinding.Init(go.GetComponent<LoadingCoverBinding>().set("progressBar", bar)
        .set("loadingText", Editor.ui("Text", go.transform, typeof(Image)).GetComponent<Image>()), new Sprite());
      Assert.False(go.activeSelf);
      cover.startedLoading(true);
      cover.setProgress(0.6f);
      cover.setProgress(0.4f);
      Assert.Equal((true, true, 0.6f), (go.activeSelf, bar.gameObject.activeSelf, bar.value));
      Assert.Contains("startedLoading(False) called while a load with progress already exists", printedBy(() => cover.startedLoading()));
      cover.finishedLoading();
      Assert.True(go.activeSelf);
      cover.finishedLoading();
      Assert.False(go.activeSelf);
      var misuse = printedBy(() => { cover.finishedLoading(); cover.setProgress(1); });
      Assert.Contains("finishedLoading called when nothing is loading", misuse);
      Assert.Contains("setProgress called in a bad state!", misuse);
    }
  }
}
