/*
 * Shows a full-screen fallback interstitial from a fixed list, cycling through the entries in
 * order and keeping the last index in a player preference. FallbackAdsController holds the scene
 * references and timings, and its nested Init does the work. Init exposes interstitialFn, which
 * loads the entry's texture, shows the canvas and runs a randomly chosen appear animation. It then
 * waits for the exit or download click, runs the matching disappear animation and frees the
 * texture. The shared isDisplaying flag lets only one interstitial run at a time, and Init adds
 * debug-console actions whose hook it removes when disposed.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELGame.AdNetworks.AdEvent;

namespace com.beltelor.LORVARELGame.FallbackAds {
  public class FallbackAdsController : MonoBehaviour, LORVARELLib.Components.Interfaces.IMB_Awake {
    [SerializeField, NotNull] Canvas interstitialCanvas;
    [SerializeField, NotNull] UIClickForwarder downloadGameButton;
    [SerializeField, NotNull] UIClickForwarder exitButton;
    [SerializeField, NotNull] RawImage imageToDisplay;
    [SerializeField, NotNull] Image interstitialBackground;

    /// <summary>
    /// Hides the canvas until an interstitial is shown and keeps it alive across scene loads.
    /// </summary>
    public void Awake() {
      interstitialCanvas.gameObject.SetActive(false);
      DontDestroyOnLoad(interstitialCanvas.gameObject);
    }

    /// <summary>
    /// Seconds for the appear animation, for the delay before the exit button grows in, and for the
    /// disappear animation; the defaults are 1, 3 and 1.
    /// </summary>
    [SerializeField] Duration interstitialAppearIn = 1.second();
    [SerializeField] Duration interstitialShowFor = 3.seconds();
    [SerializeField] Duration interstitialCloseIn = 1.second();

    /// <summary>
    /// Owns the showing logic over a FallbackAdsController; dispose it to detach the debug-console
    /// hook.
    /// </summary>
    public class Init : IDisposable {
      readonly FallbackAdsController backing;
      LORVARELLib.Reactive.IObservable<Unit> onDownloadClick => backing.downloadGameButton.onClick;
      LORVARELLib.Reactive.IObservable<Unit> onExitClick => backing.exitButton.onClick;
      public bool isDisplaying { get; private set; }
      readonly Fn<StartToEndAnimation> getRandomAnimation;
      /// <summary>
      /// Persisted per player, so the rotation continues across sessions; it reads -1 before
      /// anything has been shown.
      /// </summary>
      readonly PrefVal<int> lastShownInterstitialIdx;

      /// <summary>
      /// Read at construction and written back before every show, because the end animations leave
      /// the background at zero scale or zero alpha.
      /// </summary>
      readonly Vector3 initialBackgroundScale;
      readonly float initialBackgroundAlpha;
      readonly float initialInterstitialAlpha;
      readonly DisposableTracker tracker = new DisposableTracker();

      /// <summary>
      /// None when the interstitial list is empty.
      /// </summary>
      public readonly Option<ShowInterstitialFn> interstitialFn;
      readonly System.Collections.Immutable.ImmutableList<FallbackInterstitialRuntime> interstitials;

      readonly Analytics.LORVARELAnalytics analytics;

      public Init(
        FallbackAdsController backing, System.Collections.Generic.IEnumerable<FallbackInterstitialRuntime> interstitials,
        Analytics.LORVARELAnalytics analytics
      ) {
        this.backing = backing;
        this.analytics = analytics;
        // Starts out mirroring the canvas state at construction time.
        isDisplaying = backing.interstitialCanvas.gameObject.activeSelf;

        var animations = new[] {
          new StartToEndAnimation(fadeInInterstitial, fadeOutInterstitial),
          new StartToEndAnimation(scaleOutAndSpinInterstitial, scaleInAndSpinInterstitial),
          new StartToEndAnimation(dropInInterstitial, dropOutInterstitial),
        };

        // The array always has three pairs, so the random pick always yields a value, and a show's
        // start and end always come from the same pair.
        getRandomAnimation = () => animations.random().get;

        initialBackgroundScale = backing.interstitialBackground.transform.localScale;
        initialBackgroundAlpha = backing.interstitialBackground.color.a;
        initialInterstitialAlpha = backing.imageToDisplay.color.a;

        lastShownInterstitialIdx = PrefVal.player.integer(
          "FallbackAdsController|lastShownInterstitialIdx", -1, true
        );

        // A copy of the input, so later changes to the source sequence are not seen.
        this.interstitials = interstitials.ToImmutableList();
        // Only built when the list has entries, which keeps the modulo in showInterstitial from
        // dividing by zero. It returns success right after showInterstitial returns, even when
        // that call was dropped because a show was running; shown, clicked and closed events
        // arrive later through the report callback.
        interstitialFn = this.interstitials.nonEmpty().opt<ShowInterstitialFn>(a => {
          showInterstitial(a);
          return AdShowResult.success;
        });

        // The unsubscribe is tracked so that Dispose removes the handler from the console
        // singleton.
        DConsole.instance.onShow += onDConsoleShow;
        tracker.track(new Subscription(() => {
          if (Log.d.isDebug()) Log.d.debug($"Unsubscribing from handlers: {this}");
          DConsole.instance.onShow -= onDConsoleShow;
        }));
      }

      void showInterstitial(ReportAdEvents report) {
        // A call made while another interstitial is up is dropped, not queued.
        if (isDisplaying) return;
        isDisplaying = true;
        // The index advances before loading. With 3 entries and a stored -1, the shows use 0, 1,
        // 2, then 0; a stored 4 from a longer list still wraps to (4+1)%3 = 2.
        lastShownInterstitialIdx.value = (lastShownInterstitialIdx.value + 1) % interstitials.Count;
        var interstitial = interstitials[lastShownInterstitialIdx.value];

        // Only the future half of the returned pair is used.
        var textureFuture = interstitial.loadTextureAsync()._2;

        textureFuture.onComplete(errorOrTexture => errorOrTexture.voidFold(
          error => {
            // On a load failure the flag is cleared so a later call can try again; because the
            // index has already moved, that call tries the next entry.
            Log.d.error($"Error while loading {interstitial}: {error}");
            backing.interstitialCanvas.gameObject.SetActive(false);
            isDisplaying = false;
          },
          texture => {
            // Prepare interstitial
            // remember to hide all content before displaying
            backing.interstitialCanvas.gameObject.SetActive(true);
            // The image stays hidden until the chosen start animation's OnStart turns it on, so
            // the new texture does not appear before animating.
            backing.imageToDisplay.gameObject.SetActive(false);
            backing.imageToDisplay.texture = texture;

            startDisplay(interstitial, report).onComplete(_ => {
              // The flag clears only after the end animation finishes, and the texture reference
              // is dropped before unloading so the RawImage no longer points at the unloaded
              // asset.
              backing.interstitialCanvas.gameObject.SetActive(false);
              isDisplaying = false;
              // Unload loaded texture.
              backing.imageToDisplay.texture = null;
              Resources.UnloadAsset(texture);
            });
          }
        ));
      }

      Future<Unit> startDisplay(
        FallbackInterstitialRuntime interstitialInfo, ReportAdEvents report
      ) => Future<Unit>.async(p => {
        // Shown is reported as soon as display begins, before any animation plays.
        report(Shown);
        analytics.report(new Analytics.AE_LORVARELAds_FallbackInterstitial(
          Analytics.AE_LORVARELAds_FallbackInterstitial.Kind.Shown, interstitialInfo.androidSKU
        ));

        // Restores what the previous end animation changed; the drop-out animation puts the
        // position back by itself.
        backing.interstitialBackground.color = backing.interstitialBackground.color.withAlpha(initialBackgroundAlpha);
        backing.imageToDisplay.color = backing.imageToDisplay.color.withAlpha(initialInterstitialAlpha);
        backing.interstitialBackground.transform.localScale = initialBackgroundScale;

        var animations = getRandomAnimation();

        // The exit button is hidden while the interstitial appears. When the appear animation
        // ends, the button is enabled and grows from zero scale after interstitialShowFor seconds.
        animations.start(backing.interstitialAppearIn.seconds)
          .OnStart(() => {
            backing.exitButton.gameObject.SetActive(false);
            backing.imageToDisplay.gameObject.SetActive(true);
          })
          .OnComplete(() => {
            backing.exitButton.gameObject.SetActive(true);
            scaleOutTween(backing.exitButton.transform, 0.3f).SetDelay(backing.interstitialShowFor.seconds).Play();
          })
          .Play();
        // Both click handlers share this tracker and dispose it first, so after one click neither
        // handler runs again and the future completes once.
        var localTracker = new DisposableTracker();
        onExitClick.subscribe(localTracker, _ => {
          report(Closed);
          localTracker.Dispose();
          backing.exitButton.gameObject.SetActive(false);
          // The future completes only when the end animation finishes, and that is when
          // showInterstitial hides the canvas and frees the texture.
          animations.end(backing.interstitialCloseIn.seconds).OnComplete(() => p.complete(F.unit)).Play();
        });
        onDownloadClick.subscribe(localTracker, _ => {
          var queryString = Analytics.GooglePlayTracking.queryStringPart(
            GeneratedBuildInfo.productShortName, "fallback_ads"
          );
          // Clicked is reported to analytics and to the ad callback before the store URL opens;
          // this path sends no Closed event.
          analytics.report(new Analytics.AE_LORVARELAds_FallbackInterstitial(
            Analytics.AE_LORVARELAds_FallbackInterstitial.Kind.Clicked, interstitialInfo.androidSKU
          ));
          report(Clicked);
          // The tracking query is joined with '&', so the link must already carry a query string,
          // as the Amazon form with ?p= does.
          Application.OpenURL($"{interstitialInfo.link.s()}&{queryString.s()}");
          localTracker.Dispose();
          backing.exitButton.gameObject.SetActive(false);
          animations.end(backing.interstitialCloseIn.seconds).OnComplete(() => p.complete(F.unit)).Play();
        });
      });

      void onDConsoleShow(DConsole dc) {
        // Runs each time the console opens, registering a check for whether the list has entries
        // and an action that shows the next interstitial with a callback that drops all events.
        var registrar = dc.registrarFor(nameof(FallbackAdsController));
        registrar.register("Are there fallback interstitials?", () => !interstitials.isEmpty());
        registrar.register("Display fallback interstitial", () => interstitialFn.each(fn => fn(evt => {/* ignore since this is only used for manual debugging - and doesn't affect status of the game */})));
      }

      public void Dispose() => tracker.Dispose();

      // The returned Tween is paused.
      static Tween scaleOutTween(Transform transform, float scaleOutTime) => transform.DOScale(Vector3.zero, scaleOutTime).From().Pause();
      /// <summary>
      /// All these helpers return paused tweens, and startDisplay plays the sequences built from
      /// them. From() reverses direction, so scaleOut and fadeIn animate from zero up to the
      /// current value.
      /// </summary>
      static Tween scaleInTween(Transform transform, float scaleInTime) => transform.DOScale(Vector3.zero, scaleInTime).Pause();
      /// <summary>
      /// Rotates around z by the given number of full turns; for example, -2 gives -720 degrees,
      /// and FastBeyond360 keeps the extra turns instead of taking the shortest path.
      /// </summary>
      static Tween spinTween(Transform transform, int times, float spinTime) =>
        transform
          .DORotate(new Vector3(0, 0, times) * 360, spinTime, RotateMode.FastBeyond360)
          .Pause();
      static Tween fadeInTween(RawImage image, float fadeTime) => image.DOFade(0, fadeTime).From().Pause();
      static Tween fadeOutTween(RawImage image, float fadeTime) => image.DOFade(0, fadeTime).Pause();

      static Tween dropFromAboveScreen(RectTransform transform, float dropTime) {
        // Starts one rect height above the current position and bounces down to it.
        var height = transform.rect.height;
        var currentPosition = transform.position;
        // Also we don't want to modify the original position, hence the calculations.
        var dropAboveScreen = currentPosition.y + height;
        return transform
          .DOMoveY(dropAboveScreen, dropTime)
          .From()
          .SetEase(Ease.OutBounce)
          .Pause();
      }

      /// <summary>
      /// Moves down one rect height, then restores the position on completion so the next drop-in
      /// starts from the same place.
      /// </summary>
      static Tween dropBelowScreen(RectTransform transform, float dropTime) {
        var height = transform.rect.height;
        var currentPosition = transform.position;
        return transform
          .DOMoveY(currentPosition.y - height, dropTime)
          .SetEase(Ease.InBack)
          .OnComplete(() => transform.position = currentPosition)
          .Pause();
      }

      /// <summary>
      /// The background grows from zero while spinning two turns, then gets a short punch scale.
      /// </summary>
      TimedSequence scaleOutAndSpinInterstitial => time =>
        DOTween.Sequence()
          .Append(scaleOutTween(backing.interstitialBackground.transform, time))
          .Join(spinTween(backing.interstitialBackground.transform, -2, time))
          .Append(backing.interstitialBackground.transform.DOPunchScale(Vector3.one / 8f, time, 7, 0.7f))
          .Pause();

      /// <summary>
      /// Shrinks the background to zero while spinning; startDisplay restores the scale before the
      /// next show.
      /// </summary>
      TimedSequence scaleInAndSpinInterstitial => time =>
        DOTween.Sequence()
          .Append(scaleInTween(backing.interstitialBackground.transform, time))
          .Join(spinTween(backing.interstitialBackground.transform, 2, time))
          .Pause();

      /// <summary>
      /// The background and the image fade in together from zero alpha.
      /// </summary>
      TimedSequence fadeInInterstitial => time =>
        DOTween.Sequence()
          .Append(backing.interstitialBackground.DOFade(0, time).From())
          .Join(fadeInTween(backing.imageToDisplay, time))
          .Pause();

      TimedSequence fadeOutInterstitial => time =>
        DOTween.Sequence()
          .Append(backing.interstitialBackground.DOFade(0, time))
          .Join(fadeOutTween(backing.imageToDisplay, time))
          .Pause();

      /// <summary>
      /// Only the background's RectTransform moves in this pair.
      /// </summary>
      TimedSequence dropInInterstitial => time =>
        DOTween.Sequence()
          .Append(dropFromAboveScreen(backing.interstitialBackground.rectTransform, time))
          .Pause();

      TimedSequence dropOutInterstitial => time =>
        DOTween.Sequence()
          .Append(dropBelowScreen(backing.interstitialBackground.rectTransform, time))
          .Pause();
    }

    /// <summary>
    /// A paired appear and disappear builder; startDisplay always uses both halves of one pair.
    /// </summary>
    struct StartToEndAnimation {
      public readonly TimedSequence start;
      public readonly TimedSequence end;

      public StartToEndAnimation(TimedSequence start, TimedSequence end) {
        this.start = start;
        this.end = end;
      }
    }

    /// <summary>
    /// Builds a paused sequence lasting the given number of seconds.
    /// </summary>
    delegate Sequence TimedSequence(float time);
  }
}
