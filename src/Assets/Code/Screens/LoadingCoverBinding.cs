/*
 * Shows a loading cover while any load is unfinished, by counting started loads against finished
 * ones. Init sets the cover's text sprite and turns the game object on or off as the count becomes
 * nonzero or zero. Each startedLoading needs one matching finishedLoading, and only one load at a
 * time may show the progress bar.
 */
using System;
using System.Collections.Immutable;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

#pragma warning disable 169

namespace Assets.Code.Screens {
  public class LoadingCoverBinding : MonoBehaviour {
    [SerializeField, NotNull] Image loadingText;
    [FormerlySerializedAs("slider"), SerializeField, NotNull] Slider progressBar;

    public sealed class Init {
      readonly LoadingCoverBinding backing;
      readonly ILog log;
      /// <summary>
      /// Number of loads started and not yet finished; the cover stays visible while this is above
      /// zero.
      /// </summary>
      readonly IRxRef<uint> count = RxRef.create(0u);
      public readonly IRxVal<bool> isActive;
      bool showLoadingBar = false;

      public Init(LoadingCoverBinding backing, Sprite loadingTextImage, ILog __log = null) {
        this.backing = backing;
        log = (__log ?? Log.d).withScope("LoadingCoverBinding");
        backing.loadingText.sprite = loadingTextImage;

        isActive = count.map(a => a != 0);
        isActive.subscribe(backing.gameObject, b => backing.gameObject.SetActive(b));
      }

      public void startedLoading(bool showLoadingBar = false) {
        // A second progress load keeps the first load's bar settings, but the count still
        // increases below, so that caller must still call finishedLoading.
        if (this.showLoadingBar && isActive.value) log.error(new LogEntry(
          $"{nameof(startedLoading)}({showLoadingBar}) called while a load with progress already exists. " + 
          "There should only be one thing loading with progress at the time.",
          ImmutableArray<Tpl<string, string>>.Empty,
          ImmutableArray.Create(F.t("count", count.ToString())),
          default(Option<Backtrace>),
          default(Option<UnityEngine.Object>)
        ));
        else {
          this.showLoadingBar = showLoadingBar;
          backing.progressBar.gameObject.SetActive(showLoadingBar);
          // A new progress load resets the bar to 0 so earlier progress does not carry over.
          if (showLoadingBar) setProgressRaw(0f);
        }
        count.value += 1;
      }

      public void finishedLoading() {
        // Checking isActive first keeps the unsigned count from wrapping below zero on an
        // unmatched call.
        if (isActive.value) count.value -= 1;
        else log.error($"{nameof(finishedLoading)} called when nothing is loading as far as we know");
      }

      public void setProgress(float percent) {
        if (!isActive.value || !showLoadingBar)
          log.error(new LogEntry(
            $"{nameof(setProgress)} called in a bad state!", 
            ImmutableArray<Tpl<string, string>>.Empty,
            ImmutableArray.Create(
              F.t("percent", percent.ToString(System.Globalization.CultureInfo.InvariantCulture)),
              F.t("count", count.ToString()), F.t("showLoadingBar", showLoadingBar.ToString())
            ),
            default(Option<Backtrace>),
            default(Option<UnityEngine.Object>)
          ));
        // Max keeps the bar from moving backwards: at 0.6, setProgress(0.4) leaves it at 0.6. The
        // value is still written after a bad-state error is logged.
        setProgressRaw(Math.Max(backing.progressBar.value, percent));
      }

      void setProgressRaw(float percent) => backing.progressBar.value = percent;
    }
  }
}
