/*
 * A derived car select prefab builds its usable screen through createScreen. The Init it returns
 * takes the carousel and the back button's clicks from that prefab and registers as the CarSelect
 * screen type. _carClick is protected so derived inits can emit on it, while outside code only
 * subscribes through carClick.
 */
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.UI;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>The prefab of a world's car select screen: its cars in a carousel, and a way back.</summary>
  public abstract class CarSelectScreenBase : ScreenBehaviour {
    [SerializeField, NotNull] Carousel carousel;
    [SerializeField, NotNull] UIClickForwarder back;

    public abstract Init createScreen(
      WorldModel world, IGameSpecificConfig config, Future<LORVARELAds> adsF, LORVARELAnalytics analytics,
      Option<CarUnlocksController> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
      Option<Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled
    );

    public abstract class Init : DefaultScreen {
      protected readonly Carousel carousel;
      protected readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();

      /// <summary>An unlocked car picked.</summary>
      public IObservable<CarsSkinModel> carClick => _carClick;
      public readonly IObservable<Unit> backClick;
      /// <summary>
      /// Exposes the carousel's writable page count. The carousel clamps its page to pageCount - 1
      /// and starts at 0, so this must be set before paging can show more than the first element.
      /// </summary>
      protected IRxRef<int> pageCount => carousel.pageCount;

      protected Init(CarSelectScreenBase backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse)
        : base(ScreensEnum.CarSelect) {
        carousel = backing.carousel;
        backClick = backing.back.onClick;
      }
    }
  }
}
