/*
 * Holds a serializable link and Android SKU for one fallback interstitial and loads its texture
 * asynchronously from a resource path derived from the SKU. FallbackAdsController uses only the
 * returned future, which yields either an error string or the texture.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.ResourceReference;
using UnityEngine;

namespace com.beltelor.LORVARELGame.FallbackAds {
  [Serializable]
  public class FallbackInterstitialRuntime {
    public Url link => _link;
    public string androidSKU => _androidSKU;

    [SerializeField] Url _link;
    [SerializeField] string _androidSKU;

    public FallbackInterstitialRuntime(Url link, string androidSku) {
      _link = link;
      _androidSKU = androidSku;
    }

    public Tpl<ResourceRequest, Future<Either<string, Texture>>> loadTextureAsync()
      => ResourceReference.loadAsync<Texture>(FallbackAdsModule.interstitialRuntimePath(androidSKU));
  }
}
