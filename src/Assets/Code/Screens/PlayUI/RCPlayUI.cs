/*
 * Runs the RC car's race screen: a turbo button that swaps the car's speed parameters and particle
 * emission for a while, a radial cooldown indicator, and a finishing place reported when the level
 * finishes. Init wires everything at construction. Per-frame work runs through the backing
 * component's Update, which raises the onUpdate event that Init subscribes to and drops again on
 * Dispose. Place counting relies on the AI cars' finished flags arriving before the play state
 * turns FINISHED.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI {
  public class RCPlayUI : StandardPlayUI, IMB_Update {
    [SerializeField] private float turboDuration;
    [SerializeField] private float turboCooldown;
    [SerializeField, NotNull] private UIClickForwarder turbo;
    [SerializeField, NotNull] private CarSpeedParameters turboParameters;
    [SerializeField, NotNull] private Image turboImage;
    [SerializeField, NotNull] private SoundInfo turboSound;
    [SerializeField, NotNull] private FinishPlaceCounter finishCounter;

    private event Action onUpdate;

    public void Update() {
      onUpdate?.Invoke();
    }

    public class Init : StandardPlayUI.Init {
      private readonly RCPlayUI backing;

      protected readonly DisposableTracker tracker = new DisposableTracker();
      private readonly Subject<FinishPlace> _onRCFinished = new Subject<FinishPlace>();
      public IObservable<FinishPlace> onRCFinished => _onRCFinished;
      private float cooldownLeft;
      
      public void Dispose() {
        tracker.Dispose();
      }

      public Init(
        RCPlayUI backing, StandardPlayUIConstructorParams parameters, Car car
      ) : base(backing, parameters) {
        this.backing = backing;
        // Starts at 1 and rises by one for each auto-played car that reports finished, so two AI
        // cars finishing ahead gives place 3.
        uint place = 1;

        foreach (var autoPlay in Object.FindObjectsOfType<CarAutoPlay>()) {
          autoPlay.finished.subscribe(backing.gameObject, b => {
            if (b) place++;
          });
        }

        // The place is pushed when the state reaches FINISHED, then reset to 1 for a following
        // run.
        PlayScreen.instance.@foreach(levelInit => levelInit.state.subscribe(backing.gameObject, state => {
          if (state == PlayScreen.PlayState.FINISHED) {
            _onRCFinished.push(new FinishPlace(place));
            place = 1;
          }
        }));
        
        var turboButton = new PlayUIButton(
          backing, new[] {backing.turbo.gameObject},
          new[] {InputController.playerActions.x, InputController.playerActions.zeroKey},
          null, () => actionsActive.value
        );

        var rcParticlesOpt = car.GetComponentInChildren<RCTurboParticles>().opt();
        // Snapshot taken at construction; each turbo ends by restoring these values, not the ones
        // current at activation.
        var initialParameters = new CarSpeedParameters(car);

        bool onTurboDown() {
          // The cooldown starts at activation, so it runs alongside the turbo; holding the button
          // fires the turbo again as soon as the cooldown reaches zero.
          if (turboButton.isDown && cooldownLeft <= 0f) {
            cooldownLeft = backing.turboCooldown;
            backing.turboParameters.apply(car);
            rcParticlesOpt.@foreach(particles => particles.setEmission(true));
            if (backing.turboSound) backing.turboSound.play();

            ASync.WithDelay(backing.turboDuration, () => {
              initialParameters.apply(car);
              
              rcParticlesOpt.@foreach(particles => particles.setEmission(false));
            }, backing);
          }
          return true;
        }

        // Each frame checks the held turbo button, then runs the cooldown down.
        Action update = () => { onTurboDown(); onUpdate(); };
        backing.onUpdate += update;
        tracker.track(new Subscription(() => {
          if (Log.d.isDebug()) Log.d.debug($"Unsubscribing from handlers: {this}");
          backing.onUpdate -= update;
        }));
      }

      private void onUpdate() {
        cooldownLeft -= Time.deltaTime;
        // InverseLerp maps the remaining cooldown to the fill: with a cooldown of 4 and 1 second
        // left the fill is 0.75, and zero or negative values clamp to a full 1.
        backing.turboImage.fillAmount = Mathf.InverseLerp(backing.turboCooldown, 0, cooldownLeft);
      }
    }
  }
}
