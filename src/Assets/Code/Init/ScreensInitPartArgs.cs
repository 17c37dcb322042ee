/*
 * Gathers every dependency the screens setup needs into one object of readonly fields. The public
 * constructor takes the main controller's init arguments plus the values chosen at this stage:
 * game data, selected world, ads, game config, car unlocks, the two flags, camera and cars. It
 * pulls the remaining values out of those arguments and forwards everything by position to the
 * private constructor, which copies each value into its field. The loading cover is the only value
 * that is not a plain copy; it is built during construction.
 */
using System.Collections.Immutable;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELGame.tlpiab;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Ponies.Code;
using Ponies.Code.Screens.Store;
using Ponies.Source.Screens;
using Ponies.Source.Screens.Init;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Init {
	/// <summary>
	/// Sealed, with readonly fields, so the references cannot be reassigned after construction.
	/// Adding a dependency needs a field, a private constructor parameter and a matching forwarding
	/// argument in the public constructor.
	/// </summary>
	public sealed class ScreensInitPartArgs {
		public readonly GameType.DataForGameType gameData;
		public readonly ModelsInitPart.AllCars allCars;
		public readonly ImmutableArray<Models.WorldModel> wModels;
		public readonly global::Code.GamePrefs gamePrefs;
    public readonly Screens.ScreensBinding screens;
    public readonly Screens.RateUs rateUs;
    public readonly RectTransform additionalButtonsPanel;
		/// <summary>
		/// A shared reactive reference rather than a snapshot, so every holder of these args works
		/// with the same world selection.
		/// </summary>
		public readonly IRxRef<Models.WorldModel> selectedWorld;
		public readonly bool useParentalGate;
		public readonly bool useFirstSessionExperience;
    public readonly Utils.Audio coinCollectSound;
    public readonly Subject<Screens.Events.ScreenEvent> eventStream;
    public readonly AdsInitPart adsPart;
    public readonly Ferr2DT_PathTerrain menuTerrain;
    public readonly LORVARELAnalytics analytics;
    /// <summary>
    /// An Option, so code that uses billing has to handle the case where none is present.
    /// </summary>
    public readonly Option<ITLPIAB> iab;
    public readonly IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig;
    public readonly Configuration.GameConfigCommon gameConfigCommon;
    public readonly Configuration.IGameSpecificConfig gameConfig;
    public readonly LazyVal<Screens.Factories.DialogFactory> dialogFactory;
    public readonly IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig;
    public readonly IRxVal<bool> somethingEverPurchased;
    public readonly Option<global::Code.Screens.Forwarded.CarUnlocksController> carUnlocksController;
    public readonly Screens.ScreenController.IgnoreBackClicks ignoreBackPresses;
    public readonly Option<Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion;
    public readonly Camera mainCamera;
    /// <summary>
    /// Not taken as a parameter; the private constructor builds it from the loading cover binding
    /// and the game data's loading text image.
    /// </summary>
    public readonly Screens.LoadingCoverBinding.Init loading;
    public readonly UnlockedFeatures unlockedFeatures;

    /// <summary>
    /// The public constructor forwards its values by position. Swapping two parameters of the same
    /// type here, such as the useParentalGate and useFirstSessionExperience bools, would still
    /// compile and would silently exchange their values.
    /// </summary>
    ScreensInitPartArgs(
      GameType.DataForGameType gameData, ImmutableArray<Models.WorldModel> wModels, global::Code.GamePrefs gamePrefs, 
      Screens.ScreensBinding screens, Screens.RateUs rateUs, RectTransform additionalButtonsPanel, IRxRef<Models.WorldModel> selectedWorld, 
      AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain, LORVARELAnalytics analytics, Option<ITLPIAB> iab, 
      IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, Configuration.GameConfigCommon gameConfigCommon, Configuration.IGameSpecificConfig gameConfig, 
      LazyVal<Screens.Factories.DialogFactory> dialogFactory, IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig, 
      Option<global::Code.Screens.Forwarded.CarUnlocksController> carUnlocksController, Screens.ScreenController.IgnoreBackClicks ignoreBackPresses,
      bool useParentalGate, bool useFirstSessionExperience, Utils.Audio coinCollectSound, Subject<Screens.Events.ScreenEvent> eventStream, 
      IRxVal<bool> somethingEverPurchased, Option<Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion, Camera mainCamera, 
      ModelsInitPart.AllCars allCars, Screens.LoadingCoverBinding loadingCoverBinding, UnlockedFeatures unlockedFeatures
    ) {
      this.gameData = gameData;
      this.wModels = wModels;
      this.gamePrefs = gamePrefs;
      this.screens = screens;
      this.rateUs = rateUs;
      this.additionalButtonsPanel = additionalButtonsPanel;
      this.selectedWorld = selectedWorld;
      this.useParentalGate = useParentalGate;
      this.useFirstSessionExperience = useFirstSessionExperience;
      this.coinCollectSound = coinCollectSound;
      this.eventStream = eventStream;
      this.somethingEverPurchased = somethingEverPurchased;
      this.carUnlocksController = carUnlocksController;
      this.adsPart = adsPart;
      this.menuTerrain = menuTerrain;
      this.analytics = analytics;
      this.iab = iab;
      this.lorvarelConfig = lorvarelConfig;
      this.gameConfigCommon = gameConfigCommon;
      this.gameConfig = gameConfig;
      this.dialogFactory = dialogFactory;
      this.lorvarelXPromoConfig = lorvarelXPromoConfig;
      this.ignoreBackPresses = ignoreBackPresses;
      this.ggPromotion = ggPromotion;
      this.mainCamera = mainCamera;
      this.allCars = allCars;
      // The only computed field: it wraps the binding together with gameData.loadingTextImage, so
      // gameData is read at this point and has to hold that image already.
      loading = new Screens.LoadingCoverBinding.Init(loadingCoverBinding, gameData.loadingTextImage);
      this.unlockedFeatures = unlockedFeatures;
    }

    /// <summary>
    /// The entry point for callers. Shared values come from args, with world models, game prefs and
    /// menu terrain taken through args.commonArgs. Only the values specific to this stage are
    /// passed in directly.
    /// </summary>
    public ScreensInitPartArgs(
      MainControllerInitArgs args, GameType.DataForGameType gameData, IRxRef<Models.WorldModel> selectedWorld, 
      AdsInitPart adsPart, Configuration.IGameSpecificConfig gameConfig, Option<global::Code.Screens.Forwarded.CarUnlocksController> carUnlocksControllerOpt,
      bool useParentalGate, bool useFirstSessionExperience, Camera mainCamera, ModelsInitPart.AllCars allCars
    ) : this(
      gameData, args.commonArgs.modelsInitPart.wModels, args.commonArgs.modelsInitPart.gamePrefs, args.screens, args.rateUs, args.additionalButtonsPanel, 
      selectedWorld, adsPart, args.commonArgs.menuTerrain, args.analytics, args.iab, args.lorvarelConfig, args.gameConfigCommon, 
      gameConfig, args.dialogFactory, args.lorvarelXPromoConfig, carUnlocksControllerOpt, args.ignoreBackPresses, useParentalGate, useFirstSessionExperience, 
      args.coinCollectSound, args.eventStream, args.somethingEverPurchased, args.ggPromotion, mainCamera, allCars, args.loadingCoverBinding,
      args.unlockedFeatures
    ) {}
  }
}
