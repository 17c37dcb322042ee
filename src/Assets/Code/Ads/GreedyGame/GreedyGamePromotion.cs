namespace Assets.Code.Ads.GreedyGame {
  /// <summary>Only named in signatures: the promotion is not in the files.</summary>
  public class GreedyGamePromotion {
    public class Init {}
  }
}
