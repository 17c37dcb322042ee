using System;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELGame.FallbackAds {
  /// <summary>
  /// One house ad as the editor lists it: the advertised game's Android SKU; each store builds its
  /// own link from it.
  /// </summary>
  [Serializable]
  public abstract class FallbackInterstitialEditor {
    [SerializeField] string _androidSku;

    protected abstract Url extractlink(string androidSku);

    public FallbackInterstitialRuntime toRuntime() => new FallbackInterstitialRuntime(extractlink(_androidSku), _androidSku);
  }
}
