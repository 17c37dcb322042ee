/*
 * Declares an asset-menu list type for Amazon entries and an editor entry whose link is an
 * amazon.com URL carrying the given Android SKU as its p query parameter.
 */
using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using UnityEngine;

namespace com.beltelor.LORVARELGame.FallbackAds {
  [CreateAssetMenu(menuName="Build/FallbackAds/Amazon Fallback Ads Full List")]
  public class AmazonFallbackInterstitialList : FallbackInterstitialList<AmazonFallbackInterstitialEditor> {}

  [Serializable]
  public class AmazonFallbackInterstitialEditor : FallbackInterstitialEditor {
    protected override Url extractlink(string androidSku) =>
      new Url(string.Format("http://www.amazon.com/gp/mas/dl/android?p={0}", androidSku.s()));
  }
}
