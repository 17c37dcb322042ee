using System;
using UnityEngine;

namespace com.beltelor.LORVARELGame.Analytics {
    /// <summary>
    /// Reports game events. No analytics service is reachable from this build, so each event goes
    /// to the log.
    /// </summary>
    public class LORVARELAnalytics {
        public void report(AE_LORVARELAds_FallbackInterstitial evt) => Debug.Log($"analytics: {evt}");
    }

    public sealed class AE_LORVARELAds_FallbackInterstitial {
        public enum Kind { Shown, Clicked }

        public readonly Kind kind;
        public readonly string androidSku;

        public AE_LORVARELAds_FallbackInterstitial(Kind kind, string androidSku) {
            this.kind = kind;
            this.androidSku = androidSku;
        }

        public override string ToString() => $"LORVARELAds_FallbackInterstitial({kind}, {androidSku})";
    }

    public static class GooglePlayTracking {
        /// <summary>
        /// The store's install referrer: the utm pairs, escaped, in one referrer parameter.
        /// </summary>
        public static string queryStringPart(string product, string campaign) =>
            "referrer=" + Uri.EscapeDataString($"utm_source={product}&utm_campaign={campaign}");
    }
}
