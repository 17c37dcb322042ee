/*
 * Wires the skateboard's play controls: a collectibles bar that, once full, enables an
 * invulnerability button, a jump button with a cooldown, left and right tilt, and an animation
 * state that drives the car's knocked-down state, sounds and input. Init first requires the car to
 * be a SkateboardCar with a SkateboardAnimations child; otherwise it logs an error and wires
 * nothing. Spending a full bar resets the count to zero and applies boost parameters and
 * invulnerability, and both revert after a delay. The backing component's Update raises onUpdate,
 * which counts the jump cooldown down.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;
using Assets.modules.legacy_block_bar;
using Assets.Code.Cars;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using InControl;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  public class SkateboardPlayUI : StandardPlayUI {
    /// <summary>
    /// Only the direction of jumpDirection matters, because it is normalized at use; jumpForce sets
    /// the size of the impulse.
    /// </summary>
    [SerializeField] private float jumpForce = 30f;
    [SerializeField] private Vector2 jumpDirection = Vector2.up;
    [SerializeField] private float jumpCooldown = 1f;
    [SerializeField] [NotNull] private UIClickForwarder jumpButton;
    [SerializeField] private float invulnerabilityDuration = 5f;
    [SerializeField] [NotNull] private UIClickForwarder invulnerabilityButton;
    [SerializeField] [NotNull] private DualButtonModule skateboardTilt;
    /// <summary>
    /// Sets both the bar's capacity and the count needed to unlock invulnerability.
    /// </summary>
    [SerializeField] private uint maxCollectibles = 5;
    [SerializeField] [NotNull] private BlockBar collectiblesBar;
    [SerializeField] [NotNull] private Image invulnerabilityButtonImage;
    [SerializeField] private Color inactiveInvulnerabilityColor;
    [SerializeField] private Color activeInvulnerabilityColor;
    [SerializeField] [NotNull] private GameObject invulnerabilityContainer;
    [SerializeField] private CarSpeedParameters invulnerabilityBoostParams = default;

    private event Action onUpdate;

    public void Update() {
      onUpdate?.Invoke();
    }

    public class Init : StandardPlayUI.Init {
      /// <summary>
      /// Lowered every frame by onUpdate; a jump is allowed once it is at or below zero, and the
      /// jump then resets it to jumpCooldown.
      /// </summary>
      private float currentJumpCooldown;
      private readonly SkateboardAnimations.Init animsInit;

      public Init(
        SkateboardPlayUI backing, StandardPlayUIConstructorParams parameters,
        BaseCarWithWheels car, IRxRef<uint> collectiblesCount
      ) : base(backing, parameters) {
        var skateboardAnimsOpt = car.carSprites.GetComponentInChildren<SkateboardAnimations>().opt();
        var skateboardCarOpt = (car as SkateboardCar).opt();

        if (skateboardAnimsOpt.isNone) {
          Log.d.error($"Component '{nameof(SkateboardAnimations)}' not found.");
        }
        else if (skateboardCarOpt.isNone) {
          Log.d.error($"Car is not '{nameof(SkateboardCar)}'.");
        }
        else {
          var skateboardAnimations = skateboardAnimsOpt.get;
          var skateboardCar = skateboardCarOpt.get;
          var backingMaxCollectibles = backing.maxCollectibles;
          backing.collectiblesBar.maxActions = backingMaxCollectibles;

          backing.invulnerabilityButtonImage.color = backing.inactiveInvulnerabilityColor;
          collectiblesCount.subscribe(backing.gameObject, collectibleCount => {
            // The count is capped for the bar: with a max of 5 and 7 collected, the bar shows 5
            // and the button takes the active color.
            backing.collectiblesBar.activeActions = 
              collectibleCount < backingMaxCollectibles ? collectibleCount : backingMaxCollectibles;

            backing.invulnerabilityButtonImage.color = 
              collectibleCount >= backingMaxCollectibles ? backing.activeInvulnerabilityColor : backing.inactiveInvulnerabilityColor;
          });

          var isInvulnerable = RxRef.a(false);
          var initialCarParams = new CarSpeedParameters(skateboardCar);
          // The button reacts only while actions are active and the bar is full.
          var invulnerabilityButton = new PlayUIButton(
            backing, new[] {backing.invulnerabilityButton.gameObject},
            new[] { InputController.playerActions.y },
            null,
            () => actionsActive.value && collectiblesCount.value >= backingMaxCollectibles
          );
          
          // Hides the invulnerability container whenever actions are inactive.
          actionsActive.subscribe(backing.gameObject, isActive => backing.invulnerabilityContainer.SetActive(isActive));
          
          invulnerabilityButton.onClick.subscribe(
            backing.gameObject,
            _ => {
              // Clicks during invulnerability are ignored, so the count is not spent twice and the
              // restore delay is not stacked.
              if (isInvulnerable.value) return;
              collectiblesCount.value = 0;
              isInvulnerable.value = true;
              // The boost is reverted to the parameters captured at construction, not those
              // current at activation.
              backing.invulnerabilityBoostParams.apply(skateboardCar);

              ASync.WithDelay(
                backing.invulnerabilityDuration,
                () => {
                  initialCarParams.apply(skateboardCar);
                  isInvulnerable.value = false;
                },
                backing
              );
            }
          );
          
          isInvulnerable.subscribe(backing.gameObject, skateboardCar.setInvulnerabilityState);

          animsInit = new SkateboardAnimations.Init(
                skateboardAnimations, 
                go.onDown.map(_ => true).join(go.onUp.map(_ => false)).toRxVal(false),
                skateboardCar.isRailing, skateboardCar.obstacleHit,
                skateboardCar.carVelocity, isInvulnerable
              );
          
          animsInit.animState.subscribe(
            backing.gameObject,
            state => {
              // StandingUp also counts as knocked down here, but velocity is zeroed only when the
              // car is not invulnerable.
              var knockedDown = 
                state == SkateboardAnimState.KnockedDown || state == SkateboardAnimState.StandingUp;
              skateboardCar.setKnockedDownState(knockedDown);
              
              if (knockedDown && !isInvulnerable.value) 
                car.body.velocity = Vector3.zero;
            }
          );

          // changes() emits (old, new) state pairs, so sound control can react to transitions
          // rather than to the current state.
          animsInit.animState.changes().subscribe(
            backing.gameObject,
            tpl => {
              var (oldState, newState) = tpl;
              skateboardCar.soundControl(oldState, newState);
            }
          );

          // Sounds pause and resume with the play screen's pause state, if a play screen instance
          // exists.
          PlayScreen.instance.@foreach(playScreenInit => {
            playScreenInit.pauseState.subscribe(
              backing.gameObject,
              isPaused => { skateboardCar.pauseSounds(isPaused == PauseState.PAUSED); }
            );
          });

          new DualButtonModule.Init(
            backing, backing.skateboardTilt,
            new[] { InputController.playerActions.left },
            new[] { InputController.playerActions.right },
            () => tiltActive.value
          ).forSideEffects();

          var jumpButton = new PlayUIButton(
            backing, new[] { backing.jumpButton.gameObject },
            new[] { InputController.playerActions.x, InputController.playerActions.zeroKey},
            null,
            () => actionsActive.value
          );

          jumpButton.onDown.subscribe(
            backing.gameObject,
            _ => {
              // A jump needs the rider not knocked down, the wheels on the ground and the cooldown
              // elapsed; the impulse is the unit direction times jumpForce, for example (0, 30)
              // with the defaults.
              if (animsInit.animState.value != SkateboardAnimState.KnockedDown 
                  && !car.wheelsInAir
                  && currentJumpCooldown <= 0) {
                car.body.AddForce(backing.jumpDirection.normalized * backing.jumpForce, ForceMode2D.Impulse);
                currentJumpCooldown = backing.jumpCooldown;
              }
            }
          );

          backing.onUpdate += onUpdate;
        }
      }

      private void onUpdate() {
        currentJumpCooldown -= Time.deltaTime;
      }

      /// <summary>
      /// Only KnockedDown blocks driving, replacing the input with DriveMode.Nothing and 0;
      /// StandingUp already passes the regular input through.
      /// </summary>
      public override CarInput carInput =>
        animsInit.animState.value == SkateboardAnimState.KnockedDown
          ? new CarInput(BaseCar.DriveMode.Nothing, 0)
          : _carInput;
    }
  }
}
