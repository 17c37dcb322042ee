/*
 * Adds pony-specific purchase wiring on top of the base setup. The world-unlock screen gets a
 * watched-video unlock and its coin button is hidden. Once billing is supported, both the pony
 * screen's buy-all button and its locked items start the buy-all purchase.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELGame.tlpiab.subscriptions;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Ponies.Code;
using Ponies.Code.Screens.Store;
using Ponies.Source.Screens.Init;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Init {
  public class PurchasesInitPartPony : PurchasesInitPart {
    readonly ScreensInitPartPony screensInitPart;

    /// <summary>
    /// A world purchase is followed by the level selection screen.
    /// </summary>
    protected override Screens.IUsableScreen afterBuyingWorld => screens.levelSelect.get.value;

    public PurchasesInitPartPony(PurchasesInitPartArgs baseArgs, ScreensInitPartPony screensInitPart) : base(baseArgs) {
      this.screensInitPart = screensInitPart;
    }

    public override void init() {
      base.init();
      screens.worldUnlock.onComplete(
        screen => {
          // When a video has been watched, the selected world is reported and unlocked by passing
          // 600 to unlockTimed, and the player is sent back to world selection.
          screen.watchedIncentivized.subscribe(
            screen.gameObject, _ => {
              analytics.report(new AE_RVWatchedForWorld(selectedWorld.value.name));
              selectedWorld.value.unlockTimed(600);
              sc.backTo(screens.worldSelect.get);
            }
          );

          screen.buyWithCoins.gameObject.SetActive(false);
        }
      );
    }

    protected override void onBillingSupported(
      Option<ISubscriptionHandler> subscriptions, ITLPSupportedIAB iab, ModelsInitPart.AllCars cModels, ImmutableArray<Models.WorldModel> wModels, LazyVal<UIClickForwarder> noAdsButton
    ) {
      base.onBillingSupported(subscriptions, iab, cModels, wModels, noAdsButton);
      // Both subscriptions below are registered with this tracker, which is made from the pony
      // screen's game object.
      var tracker = screensInitPart.ponyScreen.gameObject.asDisposableTracker();
      screensInitPart.ponyScreen.buyAll.onClick.subscribe(tracker, _ => buyAllClicked(iab));
      screensInitPart.ponyScreen.onLockedItemClick.subscribe(tracker, _ => {
        // Tapping a locked item reports the click first and then opens the same purchase as the
        // buy-all button.
        analytics.report(new AE_UIButtonClick("Pony Locked Item"));
        buyAllClicked(iab);
      });
    }
  }
}
