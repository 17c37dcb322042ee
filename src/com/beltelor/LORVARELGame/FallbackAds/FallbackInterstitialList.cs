/*
 * Defines a ScriptableObject asset holding an inspector-edited array of interstitial editor
 * entries, typed per store by the generic subclass and handed to callers as an immutable list of
 * the base editor type.
 */
using System.Collections.Immutable;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.LORVARELGame.FallbackAds {
  public abstract class FallbackInterstitialList : ScriptableObject {
    public abstract ImmutableList<FallbackInterstitialEditor> interstitialsEditor { get; }
  }

  public abstract class FallbackInterstitialList<A> : FallbackInterstitialList
  where A : FallbackInterstitialEditor {
    [SerializeField, NotNull] A[] interstitialEditorList;

    /// <summary>
    /// Builds a new list on every read.
    /// </summary>
    public override ImmutableList<FallbackInterstitialEditor> interstitialsEditor =>
      ImmutableList.CreateRange(this.interstitialEditorList.Select(a => (FallbackInterstitialEditor) a));
  }
}
