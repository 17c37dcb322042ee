/*
 * Shows a car's title in text fields and an instance of its asynchronously loaded sprite prefab
 * under a parent transform. setCar stores a scale and publishes the binding, and Start wires the
 * reactive chains. Names follow the binding. Loading starts only when a binding exists and
 * showCarSprite is true, and a loading indicator is shown while it is pending. The loaded prefab
 * replaces any previous instance. The pending request's priority follows showCarSprite and
 * highPriority. The sorting layer and order offset are reapplied whenever the instance or
 * layerOffsetRef changes. All subscriptions go to tracker, which OnDestroy disposes.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class CarSpritesDisplay : MonoBehaviour, IMB_Start, IMB_OnDestroy {
    [SerializeField, NotNull, Help(HelpType.Info, "Some displays do not show names. Others might have more than one name. For example lockable car button can has different text styles for different states.")]
    private Text[] carNames;
    [SerializeField, NotNull] private Transform iconParent;
    [SerializeField, NotNull] private UnityOptionGameObject loading;
    [SerializeField] private bool useIconOffset = true;

    public readonly IRxRef<bool> showCarSprite = RxRef.a(false);
    public readonly IRxRef<bool> highPriority = RxRef.a(true);
    /// <summary>
    /// The pending load, kept so its priority can be changed or dropped to PRIORITY_OFF; it is none
    /// once loading finishes or is discarded.
    /// </summary>
    readonly IRxRef<Option<ResourceRequest>> request = RxRef.a(F.none<ResourceRequest>());

    const int PRIORITY_HIGH = 2;
    const int PRIORITY_LOW = 1;
    const int PRIORITY_OFF = 0;

    readonly IRxRef<Option<CarBinding>> currentCarBinding = RxRef.a(F.none<CarBinding>());
    readonly DisposableTracker tracker = new DisposableTracker();
    readonly IRxRef<Option<CarSprites>> carSprites = RxRef.a(F.none<CarSprites>());

    public readonly IRxRef<LayerOffset> layerOffsetRef = RxRef.a(new LayerOffset(SRSortingLayers.Car, 0));

    float scale;
    /// <summary>
    /// The sorting order offset already added to the current instance's renderers. It is reset to 0
    /// when the instance is destroyed, so a new instance receives the full offset.
    /// </summary>
    int currentSortingOrderOffset;

    /// <summary>
    /// The scale is read only when loaded sprites arrive, so it applies to the load this binding
    /// starts.
    /// </summary>
    public void setCar(CarBinding carBinding, float scale = 30) {
      this.scale = scale;
      currentCarBinding.value = carBinding.some();
    }

    public void Start() {
      setLoadingEnabled(false);
      currentCarBinding.subscribe(tracker, opt => {
        foreach (var cb in opt) {
          foreach (var carName in carNames) carName.text = cb.title;
        }
      });
      currentCarBinding.
        flatMap(opt => showCarSprite.map(b => b ? opt : F.none<CarBinding>())).
        flatMap(opt => {
          // Each new binding or show/hide change lowers the priority of the previous request
          // before a new one is started.
          discardPreviousRequest();
          foreach (var carBinding in opt) {
            var (_request, futureCarSprites) = carBinding.loadCarSpritesAsync();
            request.value = _request.some();
            // A not-yet-loaded result becomes Left(true), which keeps the loading indicator on;
            // loaded sprites become Right.
            return futureCarSprites.toRxVal().map(csOpt => csOpt.toRight(true));
          }
          return RxVal.cached(F.left<bool, CarSprites>(false));
        }).
        subscribe(tracker, either => {
          // Any earlier instance is destroyed on every emission, including hide and loading
          // states.
          foreach (var cs in carSprites.value) {
            Destroy(cs.gameObject);
            carSprites.value = carSprites.value.none;
            currentSortingOrderOffset = 0;
          }
          // Left(true) turns the indicator on; Left(false) (hidden or no binding) and Right
          // (loaded) turn it off.
          var loadingEnabled = either.fold(b => b, _ => false);
          setLoadingEnabled(loadingEnabled);
          // Create new car display.
          foreach (var cs in either.rightValue) {
            // Loading is done, so the request is dropped and the priority chain stops updating it.
            discardPreviousRequest();
            var iconParentT = iconParent ? iconParent : transform;
            var instance = Instantiate(cs);
            instance.transform.SetParent(iconParentT, false);
            instance.gameObject.setLayerRecursively((int) SRLayers.UI);
            // With scale 30, iconScaleFactor 0.5 and iconOffset (0,1), the position is (0,15,0)
            // and the scale is 15 on each axis.
            instance.transform.localPosition = 
              (useIconOffset ? (Vector3) instance.iconOffset : Vector3.zero) * scale * instance.iconScaleFactor;
            instance.transform.localScale = Vector3.one * scale * instance.iconScaleFactor;

            carSprites.value = instance.some();
          }
        });
      // A shown sprite gets priority 2 when highPriority is true and 1 otherwise; a hidden sprite
      // gets 0. Nothing is set while there is no request.
      showCarSprite.
        zip(highPriority, request, (show, highPriority, request) =>
          request.map(r => F.t(r, show ? (highPriority ? PRIORITY_HIGH : PRIORITY_LOW) : PRIORITY_OFF))).
        subscribe(tracker, opt => {
          foreach (var data in opt) {
            var (_request, priority) = data;
            _request.priority = priority;
          }
        });

      carSprites.
        zip(layerOffsetRef, F.t).
        subscribe(tracker, tuple => {
          foreach (var cs in tuple._1) {
            var layerOffset = tuple._2;
            // The old offset is passed so that only the difference is added.
            changeLayerOffset(cs.gameObject, currentSortingOrderOffset, layerOffset);
            currentSortingOrderOffset = layerOffset.sortingOrderOffset;
          }
        });
    }

    /// <summary>
    /// A shared buffer that avoids allocating a renderer list on each call; it is cleared after
    /// use.
    /// </summary>
    static readonly List<Renderer> cache = new List<Renderer>();

    static void changeLayerOffset(GameObject go, int previousSortingOrderOffset, LayerOffset layerOffset) {
      go.GetComponentsInChildren<Renderer>(true, cache);
      var sortingLayerId = layerOffset.sortingLayerOverride.id;
      // If the previous offset was 3 and the new one is 5, every renderer gains 2, so a
      // sortingOrder of 13 becomes 15.
      var orderOffsetApplied = -previousSortingOrderOffset + layerOffset.sortingOrderOffset;
      foreach (var r in cache) {
        r.sortingLayerID = sortingLayerId;
        r.sortingOrder = r.sortingOrder + orderOffsetApplied;
      }
      cache.Clear();
    }

    /// <summary>
    /// The previous request is deprioritised to 0 rather than cancelled.
    /// </summary>
    void discardPreviousRequest() {
      foreach (var previousRequest in request.value) {
        previousRequest.priority = PRIORITY_OFF;
      }
      request.value = F.none<ResourceRequest>();
    }

    public void OnDestroy() => tracker.Dispose();

    void setLoadingEnabled(bool enabled) {
      foreach (var go in loading.value) go.SetActive(enabled);
    }

    /// <summary>
    /// Layers are compared by id only. The hash mixes that id, multiplied by 397, with the order
    /// offset.
    /// </summary>
    public struct LayerOffset : IEquatable<LayerOffset> {
      public readonly SortingLayer sortingLayerOverride;
      public readonly int sortingOrderOffset;

      public LayerOffset(SortingLayer sortingLayerOverride, int sortingOrderOffset) {
        this.sortingLayerOverride = sortingLayerOverride;
        this.sortingOrderOffset = sortingOrderOffset;
      }

      public bool Equals(LayerOffset other) => 
        sortingLayerOverride.id == other.sortingLayerOverride.id && sortingOrderOffset == other.sortingOrderOffset;

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is LayerOffset && Equals((LayerOffset) obj);
      }

      public override int GetHashCode() {
        return sortingLayerOverride.id * 397 ^ sortingOrderOffset;
      }

      public static bool operator ==(LayerOffset left, LayerOffset right) => left.Equals(right);
      public static bool operator !=(LayerOffset left, LayerOffset right) => !left.Equals(right);
    }
  }
}
