/*
 * Wires the coin, lottery, box-buying and daily-reward screens for one game type on top of the
 * shared screen wiring in ScreensInitPart. The public constructor wraps each screen in a logged
 * lazy value and passes these to the private constructor. That constructor hands them to the base
 * as IScreen and keeps the typed copies. During init, the buy-box button is hooked up to open the
 * box screen, and voice-over playback is tied to screen events. After that, handleScreenEvent
 * sends buy-box clicks to the lottery or to a not-enough-coins dialog. On every screen change, the
 * coin view, the buy-box button and voice-over lines are updated.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Daily;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Models.SignalsAndEvents;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.NoAdsDisabled;
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Components.MouseCursor;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Logger;
using CarWinnings = Assets.Code.Screens.Forwarded.LevelFinishedScreenWithCoins.CarWinnings;
using CurrencyWinnings = Assets.Code.Screens.Forwarded.LevelFinishedScreenWithCoins.CurrencyWinnings;
using Assets.Code.Models.helpers;
using BuyBoxButton = Assets.Code.Currency.BuyBoxButton;
using GameCoinsView = Assets.Code.Currency.GameCoinsView;

namespace Assets.Code.Init {
  public class ScreensInitPartFKR : ScreensInitPart {
    public readonly LazyVal<BuyCoinsScreen.Init> buyCoinsScreen;

    /// <summary>
    /// screenChanged assigns an action to this registry under the lottery button's lazy value on
    /// every screen change, setting that button's visibility for the new screen.
    /// </summary>
    private readonly SingletonActionRegistry<BuyBoxButton.Init> buyBoxButtonRegistry = 
      new SingletonActionRegistry<BuyBoxButton.Init>();
    private readonly GameCoinsView.Init gameCoinsView;
    private readonly DataForGameTypeFKR gameData;
    private readonly LazyVal<BuyBoxButton.Init> lotteryButton;
    private readonly LazyVal<LotteryScreen.Init> lotteryScreen;
    private readonly FKRsGameConfig gameConfig;
    private readonly FKRsStateModel gameModel;
    private readonly LazyVal<BuyBoxScreen.Init> buyBoxScreen;
    private readonly Promise<IRxVal<bool>> inBuyScreenPromise;
    /// <summary>
    /// Screens, taken from config, on which the buy-box button may appear; screenChanged also
    /// requires a locked car to remain in the selected world.
    /// </summary>
    private readonly ImmutableArray<ScreensEnum> screensToShowBuyBoxButton;
    private GameCoinsModel gameCoins => gameModel.gameCoins;
    private GameFreeBoxesModel gameFreeBoxesModel => gameModel.gameFreeBoxes;
    private readonly LazyVal<DailyRewards.Init> dailyRewards;

    private DailyRewardsModel dailyRewardsModel => gameModel.dailyRewardsModel;

    /// <summary>
    /// Each screen is built only when its lazy value is first read, so its prefab is cloned at that
    /// point. DailyRewards reads buyBoxButton.get only when its own lazy value is forced.
    /// </summary>
    public ScreensInitPartFKR(
      ScreensInitPartArgs baseArgs,
      DataForGameTypeFKR gameData,
      FKRsGameConfig gameConfig,
      FKRsStateModel gameModel,
      GameCoinsView.Init gameCoinsView, TagPrefab<LotteryScreen> lotteryScreen, DailyRewards dailyRewards, Promise<IRxVal<bool>> inBuyScreenPromise, Future<Unit> noAdsDisabled, LazyVal<BuyBoxButton.Init> buyBoxButton) : this(
      baseArgs, gameData, gameConfig, gameModel, gameCoinsView,
      F.loggedLazy("LotteryScreen", () =>
        new LotteryScreen.Init(
          lotteryScreen.prefab.clone(),
          gameModel.gameCoins,
          gameCoinsView,
          gameConfig.coins.lottery,
          gameModel.gameFreeBoxes,
          baseArgs.eventStream,
          baseArgs.selectedWorld
        )),
      F.loggedLazy("BuyCoinsScreen", () =>
        new BuyCoinsScreen.Init(
          gameData.currencyModule.buyCoinsScreen.clone(),
          baseArgs.coinCollectSound,
          baseArgs.eventStream, noAdsDisabled
        )),
      F.loggedLazy("BuyBoxScreen", () =>
        new BuyBoxScreen.Init(
          gameData.currencyModule.buyBoxScreen.clone(),
          gameConfig.coins.lottery.boxPrice,
          baseArgs.eventStream
        )),
      F.loggedLazy("DailyRewards", () =>
        new DailyRewards.Init(
          dailyRewards,
          gameModel,
          gameCoinsView,
          buyBoxButton.get,
          baseArgs.coinCollectSound,
          baseArgs.eventStream, 
          gameData.voiceOver.flatMap(sm => sm.getBackForMoreCoinsSound)
        )),
      inBuyScreenPromise, buyBoxButton
    ) {}

    /// <summary>
    /// The base receives the same lazy values upcast to IScreen, so the base and this class share
    /// one instance of each screen.
    /// </summary>
    private ScreensInitPartFKR(
      ScreensInitPartArgs baseArgs,
      DataForGameTypeFKR gameData,
      FKRsGameConfig gameConfig,
      FKRsStateModel gameModel,
      GameCoinsView.Init gameCoinsView,
      LazyVal<LotteryScreen.Init> lotteryScreen,
      LazyVal<BuyCoinsScreen.Init> buyCoinsScreen,
      LazyVal<BuyBoxScreen.Init> buyBoxScreen, LazyVal<DailyRewards.Init> dailyRewards,
      Promise<IRxVal<bool>> inBuyScreenPromise, LazyVal<BuyBoxButton.Init> buyBoxButton
    ) : base(baseArgs, 
      lotteryScreen.upcast<LotteryScreen.Init, IScreen>(),
      buyCoinsScreen.upcast<BuyCoinsScreen.Init, IScreen>(),
      buyBoxScreen.upcast<BuyBoxScreen.Init, IScreen>(),
      dailyRewards.upcast<DailyRewards.Init, IScreen>()
    ) {
      this.gameData = gameData;
      this.gameCoinsView = gameCoinsView;
      this.lotteryScreen = lotteryScreen;
      this.buyCoinsScreen = buyCoinsScreen;
      this.buyBoxScreen = buyBoxScreen;
      this.inBuyScreenPromise = inBuyScreenPromise;
      this.gameConfig = gameConfig;
      this.gameModel = gameModel;
      this.dailyRewards = dailyRewards;

      // The lottery button is the same lazy value as the buy-box button handed to DailyRewards.
      lotteryButton = buyBoxButton;

      screensToShowBuyBoxButton = gameConfig.coins.screensToShowBuyBox;
    }

    public override void init(Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor, IRxRef<bool> cmcInScreens, DataCollectionAllowed dataCollectionAllowed, Promise<Fn<CurrentScreenInfo>> screenDataP, ITiming timing, IRxVal<bool> subscribedToValsaViaKids) {
      base.init(canvasCamera, controllerMouseCursor, cmcInScreens, dataCollectionAllowed, screenDataP, timing, subscribedToValsaViaKids);

      // The promise resolves to a reactive value that is true while the active screen is BuyCoins.
      inBuyScreenPromise.complete(
        sc.active.map(s => s.screenType == ScreensEnum.BuyCoins)
      );

      // The daily-rewards debug commands are registered again every time the debug console is
      // shown.
      DConsole.instance.onShow += dc => {
        var registrar = dc.registrarFor("DailyRewards");
        dailyRewardsModel.registerDConsole(registrar, dailyRewards, sc);
      };

      lotteryButton.onComplete(btn => {
        btn.uiClick.subscribe(btn.tracker, _ => {
          // Clicks are ignored while the lottery is already showing. Otherwise the settings button
          // and this button are hidden before the box screen opens from the button's position.
          if (sc.active.value.screenType == ScreensEnum.Lottery) return;
          analytics.report(new AE_UIButtonClick("Lottery button clicked", selectedWorld.value.name));
          settingsButton.gameObject.SetActive(false);
          btn.isActive.value = false;
          sc.goToNextScreen(buyBoxScreen.get);
          buyBoxScreen.get.showAnimated(btn.transform, gameFreeBoxesModel.isFreeBoxAvailable);
        });
      });

      // Runs only when voice-over data exists; otherwise none of the sound hooks below are
      // attached.
      foreach (var sounds in gameData.voiceOver) {
        screens.levelFinished.onComplete(screenRx => {
          // One sequence is shared by the box-shown and box-opened handlers, so their sounds play
          // through the same SoundSequence.
          var sequence = new SoundSequence();
          screenRx.collect(s => F.opt(s as LevelFinishedScreenWithCoins.Init))
            .subscribe(tracker, screen => {
              screen.onBoxShown.subscribe(screen.gameObject, _ => {
                foreach (var sound in sounds.boxShownSound)
                  sequence.play(sound);
              });
              screen.onBoxOpened.subscribe(screen.gameObject, a => {
                // Car winnings pick wonCarSound and coin winnings pick wonCoinsSound; nothing
                // plays when the chosen option is empty.
                var actualSound = a.fold<Option<SoundInfo>>(
                  _ => sounds.wonCarSound, __ => sounds.wonCoinsSound);
                foreach (var sound in actualSound) sequence.play(sound);
              });
            });
        });
        screens.levelSelect.onComplete(screenRx => {
          screenRx.flatMap(a => a.levelStart).subscribe(tracker, _ => {
            stopAndPlaySound(sounds.levelSelectedSound, true);
          });
        });
      }
    }

    protected override bool handleScreenEvent(ScreenEvent evt) {
      // Events the base handles never reach the checks below.
      if (base.handleScreenEvent(evt)) return true;
      // handle buy box click
      if (evt is ScreenEventBuyBoxClicked) {
        // With a box price of 100, a player with 80 coins and no free box falls through. The event
        // is then rewritten as NeedMoreCoins and handled by the next branch.
        if (gameCoins.coins >= gameConfig.coins.lottery.boxPrice || gameFreeBoxesModel.isFreeBoxAvailable) {
          var lotteryScreenInit = lotteryScreen.get;
          sc.goToNextScreen(lotteryScreenInit);
          lotteryScreenInit.play();
          return true;
        }
        evt = ScreenEventNeedMoreCoins.instance;
      }
      // handle buy box no coins
      if (evt is ScreenEventNeedMoreCoins) {
        // The dialog that can lead to BuyCoins is offered only when IAP is present and billing
        // support reports a value; otherwise only an info message is shown. In both cases the
        // event counts as handled.
        if (iabOpt.fold(false, a => a.billingSupported.value.flatten().isSome)) {
          BuyBoxScreen.notEnoughCoinsDialog(dialogFactory.get).onComplete(result => {
            if (result) sc.goToNextScreen(buyCoinsScreen.get);
          });
        }
        else {
          BuyBoxScreen.notEnoughCoinsInfo(dialogFactory.get);
        }
        return true;
      }
      return false;
    }

    protected override void screenChanged(IUsableScreen screen) {
      base.screenChanged(screen);

      // The coin view is shown only on Lottery, BuyCoins, BuyBox, CarUnlock, CarSelect and
      // WorldUnlock; the negated chain of inequalities means "is one of the first five".
      gameCoinsView.setActive(
        !(screen.screenType != ScreensEnum.Lottery && screen.screenType != ScreensEnum.BuyCoins && screen.screenType != ScreensEnum.BuyBox && screen.screenType != ScreensEnum.CarUnlock && screen.screenType != ScreensEnum.CarSelect) || screen.screenType == ScreensEnum.WorldUnlock
      );

      foreach (var sounds in gameData.voiceOver) {
        switch (screen.screenType) {
          case ScreensEnum.Start:
            ASync.WithDelay(sounds.startSoundDelay, () => stopAndPlaySound(sounds.startScreenSound, true));
            break;
          case ScreensEnum.CarSelect:
            stopAndPlaySound(sounds.carScreenSound);
            break;
          case ScreensEnum.LevelSelect:
            stopAndPlaySound(sounds.levelScreenSound);
            break;
        }
      }
      // This is true when at least one non-default car skin in the selected world is still locked.
      var carsAvailable = selectedWorld.value.carsSkinModelsWithoutDefaultCars.Any(c => c.isUnlocked.value == false);
      var showBuyBoxButton = screen.isScreenNameInList(screensToShowBuyBoxButton) && carsAvailable;
      buyBoxButtonRegistry[lotteryButton] = btn => btn.isActive.value = showBuyBoxButton;

      backButton.gameObject.SetActive(screen.backButtonEnabled);
    }

    /// <summary>
    /// Daily rewards are skipped during the first session when the first-session experience is
    /// enabled.
    /// </summary>
    private bool disableDailyRewards => useFirstSessionExperience && gamePrefs.firstSession;
    
    /// <summary>
    /// When a daily reward is available and not disabled, the daily-rewards screen is placed ahead
    /// of the base start-click target via updateForChangeScreen.
    /// </summary>
    protected override IUsableScreen onStartClickChangeScreen =>
      !dailyRewardsModel.isDailyRewardAvailable || disableDailyRewards
        ? base.onStartClickChangeScreen
        : dailyRewards.get.updateForChangeScreen(base.onStartClickChangeScreen);

    /// <summary>
    /// This game type always supplies its coin model and view.
    /// </summary>
    protected override Option<Tpl<GameCoinsModel, GameCoinsView.Init>> gameCoinsTpl => F.t(gameCoins, gameCoinsView).some();
  }
}
