/*
 * Wires in-app purchases into the game's screens. init subscribes to unlock and purchase state.
 * Once billing support resolves, onBillingSupported attaches prices and click handlers to every
 * screen that offers a buy-all, world, no-ads or subscription purchase. Each purchase goes through
 * purchaseItem, which can route through the parental gate, reports an analytics event, shows a
 * failure dialog on an empty result and consumes consumable results. Long-lived subscriptions are
 * owned by the shared tracker, while screen-level ones are bound to each screen's gameObject.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using Assets.Code.GameType.GameIAPs;
using Assets.Code.Init.Screens;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.NoAdsScreen;
using Assets.Code.Screens.ParentalGateScreen;
using Assets.Code.Screens.Unlock;
using Assets.Code.Screens.WorldSelectScreen;
using Assets.Code.UI.SubscriptionBinding;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.SharedInit;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELGame.tlpiab.subscriptions;
using com.beltelor.LORVARELLib;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Unity;
using UnityEngine;

namespace Assets.Code.Init {
  public class PurchasesInitPart {
    private readonly PurchasesInitPartArgs args;
    private ScreensInitPart screensInitPart { get { return args.screensInitPart; } }

    protected ScreensBinding.Init screens { get { return args.screens; } }
    protected LORVARELAnalytics analytics { get { return args.analytics; } }
    protected Option<ITLPIAB> lorvarelIabOpt { get { return args.lorvarelIab; } }
    protected LazyVal<DialogFactory> dialogFactory { get { return args.dialogFactory; } }
    private Future<Unit> noAdsDisabled => args.noAdsDisabled;
    protected ScreenController sc { get { return screensInitPart.sc; } }
    protected bool useParentalGate { get { return screensInitPart.useParentalGate; } }

    protected IRxRef<WorldModel> selectedWorld { get { return screensInitPart.selectedWorld; } }
    /// <summary>
    /// Virtual, so a subclass can change the screen pushed after a successful world purchase; by
    /// default it is the car select screen.
    /// </summary>
    protected virtual IUsableScreen afterBuyingWorld => screens.carSelect.get.value;

    /// <summary>
    /// Owns the subscriptions that init and initSubscriptions make to long-lived observables;
    /// handlers tied to a screen use that screen's gameObject instead.
    /// </summary>
    protected readonly IDisposableTracker tracker = new DisposableTracker();

    public PurchasesInitPart(PurchasesInitPartArgs args) { this.args = args; }

    public virtual void init() {
      // Only a true value acts; a later false relocks nothing.
      args.unlockedFeatures.unlockedAllWorldsAndCars.subscribe(tracker, unlocked => {
        if (unlocked) unlockAllWorldsAndCars(args.wModels, args.cModels);
      });
      // Any past purchase tears down ads; adsF is a future, so this waits until the ads object
      // exists.
      args.anythingEverPurchased.subscribe(tracker, purchased => {
        if (purchased) args.adsF.onComplete(ads => ads.suicide());
      });

      // Each screen future is awaited separately, so screens that finish loading after
      // noAdsDisabled completes still get their no-ads option disabled.
      noAdsDisabled.onComplete(_ => {
        foreach (var screenF in screens.allScreens) screenF.onComplete(screen => {
          foreach (var itemScreen in F.opt(screen as ItemUnlockScreen.Init))
            itemScreen.disableNoAds();
        });
        screens.worldSelect.onComplete(s => s.disableNoAds());
      });

      // Becomes a future of the supported billing instance taken from the optional IAB; everything
      // below that waits on iabSupportedF runs only once such an instance is obtained.
      var iabSupportedF =
        lorvarelIabOpt
        .map(a =>
          a.billingSupported.collect(iabOpt => iabOpt)
        ).extract();

      // Special handling for iab dependent buttons
      iabSupportedF.onComplete(iab => onBillingSupported(
        args.subscriptions, iab, args.cModels, args.wModels, args.noAds
      ));

      // buy all button
      {
        // The per-model check runs only when the unlocked-all flag emits. For example, if the flag
        // is false but every world and car was already unlocked one by one, the button is hidden.
        var buyAllButtonActive = args.unlockedFeatures.unlockedAllWorldsAndCars.map(unlocked =>
          !unlocked && !unlockedEverythingSeparately(args.wModels, args.cModels)
        );
        foreach (var screenF in screens.allScreens) screenF.onComplete(screen => {
          foreach (var buyAllScreen in F.opt(screen as IHasBuyWholeGameButton)) {
            // hide buy all button till we can get the price
            buyAllScreen.buyAllContentActive = false;
            // The button stays hidden until billing support resolves. After that it follows
            // buyAllButtonActive for as long as the screen's gameObject lives.
            iabSupportedF.onComplete(_ =>
              buyAllButtonActive.subscribe(buyAllScreen.gameObject, active =>
                buyAllScreen.buyAllContentActive = active
              )
            );
          }
        });
      }

      // The world name is read from selectedWorld at click time, not at setup.
      screens.worldUnlock.onComplete(screen => {
        screen.watchAd.onClick.subscribe(screen.gameObject, _ =>
          analytics.report(new AE_UIButtonClick("Watch Ad", selectedWorld.value.name))
        );
      });
    }

    /// <summary>
    /// Virtual hook that runs once with the supported billing instance; it wires subscriptions,
    /// prices and every purchase button.
    /// </summary>
    protected virtual void onBillingSupported(
      Option<ISubscriptionHandler> subscriptions, ITLPSupportedIAB iab, ModelsInitPart.AllCars cModels, ImmutableArray<WorldModel> wModels,
      LazyVal<UIClickForwarder> noAdsButton
    ) {
      // Handle subscriptions
      foreach (var subscriptionHandler in subscriptions)
        initSubscriptions(subscriptionHandler, iab, cModels, wModels);

      // The full-game IAP state is fetched once and shared by the price labels of all item unlock
      // screens.
      var fullGameIAPState = iab.getState(args.iaps.fullGame);
      foreach (var screenF in screens.allScreens) screenF.onComplete(screen => {
        // Block unlock screens
        foreach (var itemScreen in F.opt(screen as ItemUnlockScreen.Init)) {
          itemScreen.setAllContentPrice(fullGameIAPState);
          // hide buy one item based on target store
          itemScreen.buyOneItem.gameObject.SetActive(shouldEnableBuyItem(itemScreen.screenType, iab.store));
        }

        foreach (var hasBuyAllContent in F.opt(screen as IHasBuyWholeGameButton)) {
          // buyAllContentHasPrice is read at click time, so buyAllClicked knows whether the price
          // was visible when the user clicked.
          hasBuyAllContent.buyAllContent.onClick.subscribe(screen.gameObject, _ =>
            buyAllClicked(iab, hasBuyAllContent.buyAllContentHasPrice)
          );
        }
      });

      screens.worldUnlock.onComplete(screen => {
        screen.onBecomeActiveObs.subscribe(screen.gameObject, _ => iab.trackStoreView());
        screen.buyOneItem.onClick.subscribe(screen.gameObject, _ => {
          // A click is ignored while the parental gate is the active screen, so a second purchase
          // cannot be started behind the gate.
          if (screensInitPart.sc.active.value == screens.parentalGate.getOrNull()) return;
          // The world is captured before the asynchronous purchase. If the purchase succeeds, the
          // selection is restored to the world that was bought, even if selectedWorld changed
          // meanwhile.
          var world = selectedWorld.value;
          analytics.report(new AE_UIButtonClick("Buy World", world.name));
          purchaseItem(
            sc, useParentalGate, analytics, iab, world.binding.iapData, args.screens, dialogFactory
          ).onComplete(success => {
            if (success) {
              selectedWorld.value = world;
              // Return to world select with next screen being car select.
              sc.backTo(screens.worldSelect.get);
              sc.goToNextScreen(afterBuyingWorld);
            }
          });
        });
      });

      screens.noAds.onComplete(screen => {
        screen.onBecomeActiveObs.subscribe(screen.gameObject, _ => iab.trackStoreView());
        screen.buyOneItem.onClick.subscribe(screen.gameObject, _ => {
          analytics.report(new AE_UIButtonClick("No-ads-buy"));
          buyNoAds(iab, useParentalGate, analytics, sc, args.iaps.noAds, screens, dialogFactory);
        });
        // The no-ads price is set once, when the screen is created.
        screen.setItemPrice(iab.getState(args.iaps.noAds));
      });

      noAdsButton.onComplete(btn => btn.onClick.subscribe(btn.gameObject, _ => {
        if (sc.active.value == screens.parentalGate.getOrNull()) return;
        analytics.report(new AE_UIButtonClick("No-ads-button"));
        // Forces the world unlock screen to be created. If it still offers buy-all, the user is
        // sent to the no-ads screen; otherwise no-ads is bought directly.
        if (screens.worldUnlock.get.buyAllContentActive) sc.goToNextScreen(screens.noAds.get);
        else buyNoAds(iab, useParentalGate, analytics, sc, args.iaps.noAds, screens, dialogFactory);
      }));
    }

    private void initSubscriptions(
      ISubscriptionHandler subscriptionHandler, ITLPSupportedIAB iab, ModelsInitPart.AllCars cModels,
      ImmutableArray<WorldModel> wModels
    ) {
      // track sub state
      subscriptionHandler.subscriptionActive.subscribe(tracker, active => {
        // An active subscription unlocks everything and removes ads. An inactive one relocks
        // nothing.
        if (active) {
          unlockAllWorldsAndCars(wModels, cModels);
          args.adsF.onComplete(ads => ads.suicide());
        }
      });

      // The subscription UI is built only when a subscription is already active or the common game
      // config enables subscription UI.
      if (subscriptionHandler.subscriptionActive.value || screensInitPart.args.gameConfigCommon.subscriptionUIEnabled) {
        SubscriptionBinding.Init subs = screensInitPart.initSubscriptions(
          subscriptionHandler.subscriptionActive, subscriptionHandler.contactingServer
        );
        // Pairs plan0, plan1 and plan2 with the first, second and third button, in that order.
        foreach (var t in new[] {
          F.t(args.iaps.subscriptionPlans.plan0, subs.subButton1),
          F.t(args.iaps.subscriptionPlans.plan1, subs.subButton2),
          F.t(args.iaps.subscriptionPlans.plan2, subs.subButton3)
        }) {
          var iap = t._1; var button = t._2;
          button.setPeriod(iap.googlePlayBillingPeriod);
          // The price text fills in asynchronously once the store price arrives.
          iab.getState(iap).storePrice.onComplete(price => button.setPriceText(price.price));
          // Passes false for the parental gate, so subscription buttons buy directly;
          // authorization has its own gate below.
          button.clickForwarder.onClick.subscribe(subs.tracker, _ =>
            purchaseItem(sc, false, analytics, iab, iap, screens, dialogFactory)
          );
        }
        subs.authorizeClicked.subscribe(subs.tracker, _ => {
          analytics.report(new AE_Generic(AE_Generic.Kind.subscription_authorize));
          // The authorize action and its analytics event run only after the parental gate is
          // passed.
          sc.goToNextScreen(screens.parentalGate.get.show(() => {
            analytics.report(new AE_Generic(AE_Generic.Kind.subscription_authorize_clicked));
            subs.authorize();
          }, "subscription-authorize"));
        });
        subs.alreadySubscribedClicked.subscribe(subs.tracker, _ => {
          var f = subscriptionHandler.checkIfSubscribed();
          f.onComplete(result => {
            // fold takes the first text when the check produced no result; otherwise the text
            // depends on whether a subscription was found.
            string text = result.fold(
              "Could not connect to server.\nCheck your internet connection.",
              subscribed => subscribed ? "Congratulations!\nYou are a subscriber." : "No active subscriptions found."
            );
            // Each check result opens its own info dialog.
            dialogFactory.get.createShortInfo(text, "Close", ModalDialog.ButtonColor.ORANGE);
          });
        });
      }
    }
    /// <summary>
    /// Only the car unlock screen depends on the store, via IAPOptions.useUnlockCar; every other
    /// screen type shows its buy-one button.
    /// </summary>
    private static bool shouldEnableBuyItem(ScreensEnum type, IAP.Store store) {
      switch (type) {
        case ScreensEnum.CarUnlock:
          return IAPOptions.useUnlockCar(store);
      }
      return true;
    }
    protected void buyAllClicked(ITLPSupportedIAB iab, bool priceIsShown) {
      // Ignored while the parental gate is active, like the other purchase buttons.
      if (sc.active.value == screens.parentalGate.getOrNull()) return;
      analytics.report(new AE_UIButtonClick("Buy All", sc.active.value.analyticsScreenName()));
      var iap = args.iaps.fullGame;
      // The beforePurchase callback runs just before the purchase request, after any parental
      // gate.
      purchaseItem(sc, useParentalGate, analytics, iab, iap, screens, dialogFactory, () => {
        // When the price was not shown, a store view is tracked at purchase time instead.
        if (!priceIsShown) iab.trackStoreView();
      });
    }

    /// <summary>
    /// iOS always gets init data. Android gets it only when Parts.openiab is set, keyed with the
    /// generated public key. Other platforms get none.
    /// </summary>
    public static Option<TLPIAB.InitData> iabOptions() =>
      Application.platform == RuntimePlatform.IPhonePlayer
      ? F.some(new TLPIAB.InitData(TLPIAB.IOSInitData.instance))
      : Application.platform == RuntimePlatform.Android && Parts.openiab
        ? new TLPIAB.InitData(new TLPIAB.AndroidInitData(GeneratedBuildInfo.androidPublicKey)).some()
        : F.none<TLPIAB.InitData>();

    private static void unlockAllWorldsAndCars(ImmutableArray<WorldModel> wModels, ModelsInitPart.AllCars allCars) {
      // Worlds are unlocked with unlockTemporary while cars use unlock.
      foreach (var w in wModels) w.unlockTemporary();
      foreach (var c in allCars.models) c.unlock();
    }

    /// <summary>
    /// True only when every world and every car is unlocked; used to hide buy-all when there is
    /// nothing left to buy.
    /// </summary>
    private static bool unlockedEverythingSeparately(ImmutableArray<WorldModel> wModels, ModelsInitPart.AllCars cModels) =>
      isEveryWorldUnlocked(wModels) && isEveryCarUnlocked(cModels);

    private static bool isEveryWorldUnlocked(ImmutableArray<WorldModel> wModels) => wModels.All(w => w.isUnlocked);

    private static bool isEveryCarUnlocked(ModelsInitPart.AllCars cModels) => cModels.models.All(c => c.isUnlocked.value);

    public static Future<bool> purchaseItem(
      ScreenController sc, bool parentalGate, LORVARELAnalytics analytics, ITLPSupportedIAB iab, IAP iap, ScreensBinding.Init screens,
      LazyVal<DialogFactory> factory, Action beforePurchase = null
    ) {
      // The future completes with true when the purchase yields a result and false when it yields
      // none. With the gate on, it stays pending until the gate is passed.
      return Future.async((Promise<bool> promise) => {
        if (parentalGate)
          sc.goToNextScreen(
            screens.parentalGate.get.show(() => {
              // beforePurchase runs only after the gate is passed, so a cancelled gate never
              // triggers it.
              if (beforePurchase != null) beforePurchase();
              iab.purchase(iap).onComplete(opt => {
                analytics.report(new AE_IAPPurchase(iap.uniqueId, opt.isSome));
                if (opt.isNone) {
                  factory.get.createShortInfo(
                    "Purchase failed\nPlease try again later.", "Close", ModalDialog.ButtonColor.ORANGE
                  );
                }
                // The promise completes before a consumable result is consumed, so callers see
                // success first.
                promise.complete(opt.isSome);
                // Consumable purchases are consumed right away; other types are left as they are.
                if (iap.type == IAP.Type.Consumable) foreach (var result in opt) result.consume();
              }
              );
            }, "purchase-item-" + iap.uniqueId)
          );
        else {
          if (beforePurchase != null) beforePurchase();
          iab.purchase(iap).onComplete(opt => {
            analytics.report(new AE_IAPPurchase(iap.uniqueId, opt.isSome));
            if (opt.isNone)
              factory.get.createShortInfo(
                "Purchase failed\nPlease try again later.", "Close", ModalDialog.ButtonColor.ORANGE
              );
            promise.complete(opt.isSome);
            if (iap.type == IAP.Type.Consumable) foreach (var result in opt) result.consume();
          }
          );
        }
      });
    }

    private static void buyNoAds(
      ITLPSupportedIAB iab, bool useParentalGate, LORVARELAnalytics analytics, ScreenController sc, NoAdsIAP noAds,
      ScreensBinding.Init screens, LazyVal<DialogFactory> factory
    ) {
      purchaseItem(sc, useParentalGate, analytics, iab, noAds, screens, factory)
        .onComplete(success => {
          // On success, one back step is taken from the active screen; a failure leaves navigation
          // as it is.
          if (success) sc.userClickedBack();
        });
    }
  }
}
