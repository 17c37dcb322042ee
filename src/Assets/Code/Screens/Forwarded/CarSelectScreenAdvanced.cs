/*
 * Builds a carousel with one page per car skin model in the world, and requires every model's
 * prefab to be an AdvancedCarBinding. The constructor clones a template button for each car and
 * then hides the template. It routes the prev, next and swipe inputs to the carousel and sends the
 * play and center buttons to carSelected. Each page change runs refresh, which updates the arrows,
 * the locked state, the star text and four stat sliders scaled against all cars. A selection is
 * pushed to _carClick only when that car is unlocked.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Swiping;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  public class CarSelectScreenAdvanced : CarSelectScreenBase {
    [SerializeField] CarSpritesDisplay button;
    [SerializeField] UIClickForwarder nextButton;
    [SerializeField] UIClickForwarder prevButton;
    [SerializeField] UIClickForwarder centerButton;
    [SerializeField] GameObject playButton;
    [SerializeField] GameObject locked;
    [SerializeField] Text requiredStars;
    [SerializeField] Slider stat1, stat2, stat3, stat4;
    [SerializeField, NotNull] SwipeMonoBehaviour swipe;

    public override CarSelectScreenBase.Init createScreen(
      WorldModel world, IGameSpecificConfig config, Future<LORVARELAds> adsF, LORVARELAnalytics analytics, 
      Option<CarUnlocksController> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
      Option<Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled
    )
      => new Init(this, world, canvasCamera, mouse);

    class Init : CarSelectScreenBase.Init {
      readonly CarSelectScreenAdvanced backing;
      readonly WorldModel world;
      /// <summary>
      /// Skin model paired with its prefab cast to AdvancedCarBinding, in world order; a carousel
      /// page index is used directly as an index into this array.
      /// </summary>
      readonly ImmutableArray<Tpl<CarsSkinModel, AdvancedCarBinding>> cars;

      int itemCount => cars.Length;
      public override GameObject gameObject => backing.gameObject;

      public Init(
        CarSelectScreenAdvanced backing, WorldModel world, Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) : base(backing, canvasCamera, mouse) {
        this.backing = backing;
        this.world = world;
        // The first prefab of the wrong type throws, so a single misconfigured car stops the whole
        // screen from being built.
        cars = world.carsSkinModels.a.map(model => {
          var prefab = model.prefab;
          if (!(prefab is AdvancedCarBinding)) {
            throw new Exception($"Car {prefab.name} should be {nameof(AdvancedCarBinding)}");
          }
          return F.t(model, (AdvancedCarBinding) prefab);
        });

        carousel.editElements(list => {
          foreach (var car in cars) {
            var button = UnityEngine.Object.Instantiate(backing.button);
            button.transform.SetParent(carousel.transform, false);
            // Each clone is moved before the previously added ones in the transform hierarchy,
            // while list receives them in cars order.
            button.transform.SetAsFirstSibling();
            button.setCar(car._2);
            button.showCarSprite.value = true;
            button.GetComponent<Image>().sprite = car._2.stats.buttonImage;
            list.Add(button.gameObject);
          }
        }, false);

        // The template is deactivated only after cloning, so the clones, which copy its active
        // state, start out active.
        backing.button.gameObject.SetActive(false);
         // Play and center both go through carSelected, so the unlock check covers either way of
         // choosing a car.
         backing.playButton.uiClick().subscribe(gameObject, _ => carSelected());
        backing.centerButton.onClick.subscribe(gameObject, _ => carSelected());
        backing.prevButton.onClick.subscribe(gameObject, _ => carousel.prevPage());
        backing.nextButton.onClick.subscribe(gameObject, _ => carousel.nextPage());

        carousel.page.subscribe(backing.gameObject, refresh);
        // One page per car.
        pageCount.value = itemCount;
        backing.swipe.swipe.subscribe(backing.gameObject, carousel.handleCarouselSwipe);
      }

      void carSelected() {
        // The current carousel page selects the car; a locked car produces no event.
        var car = cars[carousel.page.value];
        if (world.isCarUnlocked(car._2)) {
          _carClick.push(car._1);
        }
      }

      void refresh(int selectedIndex) {
        // Keeps the index inside the cars array; with 5 cars, a page of 7 becomes 4, which also
        // hides the next arrow below.
        selectedIndex = Mathf.Clamp(selectedIndex, 0, itemCount - 1);

        backing.prevButton.gameObject.SetActive(selectedIndex > 0);
        backing.nextButton.gameObject.SetActive(selectedIndex < itemCount - 1);

        var car = cars[selectedIndex]._2;
        var unlocked = world.isCarUnlocked(car);
        backing.playButton.SetActive(unlocked);
        backing.locked.SetActive(!unlocked);
        backing.requiredStars.gameObject.SetActive(!unlocked);
        // Shows the player's total stars over the car's required stars; the text is set even when
        // unlocked, although it is hidden then.
        backing.requiredStars.text = $"{world.totalStars.value.s()}/{car.unlockStars.s()}";

        setSlider(backing.stat1, car, st => st.acceleration);
        setSlider(backing.stat2, car, st => st.maxSpeed);
        setSlider(backing.stat3, car, st => st.tilt);
        setSlider(backing.stat4, car, st => st.wheelsFriction);
      }

      /// <summary>
      /// Recomputes the minimum and maximum of the chosen stat across all cars on every call, so
      /// each slider is relative to the current car list.
      /// </summary>
      void setSlider(Slider slider, AdvancedCarBinding currentCar, Func<CarAdvancedStats, float> getParameter) {
        var stats = cars.Select(tpl => tpl._2.stats).ToList();
        var maxStats = stats.Max(getParameter);
        var minStats = stats.Min(getParameter);

        var currentCarStat = getParameter(currentCar.stats);
        // InverseLerp places the stat between min and max, and Lerp maps that onto 0.1–1 so the
        // weakest car still shows a sliver: min 10, max 30, current 20 gives 0.5, then 0.55. If
        // all cars share a value, InverseLerp returns 0 and the slider reads 0.1.
        slider.value = Mathf.Lerp(0.1f, 1, Mathf.InverseLerp(minStats, maxStats, currentCarStat));
      }
    }
  }
}
