/*
 * Bundles the inputs an ads initialization step needs into one immutable object: offerwall button
 * positions, a delayed-init subsystem for LORVARELAds, analytics, common game config and an
 * optional GreedyGame promotion init.
 */
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Ads.GreedyGame.GreedyGamePromotion;
using Assets.Code.Configuration;
using com.beltelor.LORVARELGame.AdNetworks;

namespace Assets.Code.Init {
  public class AdsInitPartArgs {
    public readonly OfferwallButtonPositions offerwall;
    public readonly IDelayedInitSubsystem<LORVARELAds> subsystem;
    public readonly LORVARELAnalytics analytics;
    public readonly GameConfigCommon gameConfig;
    /// <summary>
    /// Optional; when the caller omits it, the constructor stores default(Option&lt;Init&gt;).
    /// </summary>
    public readonly Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion;

    public AdsInitPartArgs(
      OfferwallButtonPositions offerwall,
      IDelayedInitSubsystem<LORVARELAds> subsystem,
      LORVARELAnalytics analytics,
      GameConfigCommon gameConfig,
      Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion = default(Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init>)
    ) {
      // The fields are readonly, so these assignments are the only place they are set, and no
      // argument is null-checked.
      this.offerwall = offerwall;
      this.subsystem = subsystem;
      this.analytics = analytics;
      this.gameConfig = gameConfig;
      this.ggPromotion = ggPromotion;
    }
  }
}
