namespace com.beltelor.LORVARELGame.AdNetworks {
    public enum AdEvent { Shown, Clicked, Closed }

    public delegate void ReportAdEvents(AdEvent evt);

    public delegate AdShowResult ShowInterstitialFn(ReportAdEvents report);

    public enum AdShowResult { success }

    /// <summary>
    /// The ad networks' entry point. No ad network runs in this build; it is only passed around.
    /// </summary>
    public class LORVARELAds {}
}
