/*
 * Swaps a car from its floaters to its trigger body after it touches enemy layers for enough
 * consecutive physics frames. It swaps back once the disabled period has passed and the triggers
 * are clear.
 */
using UnityEngine;

namespace Assets.Code.Cars {
  public class CollisionWithEnemyDisabler : MonoBehaviour {
    public Rigidbody2D body;
    public GameObject floaters;
    public Rigidbody2D triggers;

    public int collisionFrames;
    public int disabledFrames;

    readonly int layerMask = SRLayers.Enemy_Wheel.mask | SRLayers.Enemy.mask;

    bool disabled;
    int disabledFor;
    int collidingFor;

    void FixedUpdate() {
      if (!disabled) {
        if (body.IsTouchingLayers(layerMask)) {
          collidingFor++;
          // With collisionFrames 3, the third consecutive touching frame switches state, and one
          // frame without contact restarts the count.
          if (collidingFor >= collisionFrames) changeState(true);
        }
        else {
          collidingFor = 0;
        }
      }
      else {
        disabledFor++;
        if (disabledFor >= disabledFrames) {
          // Re-enabling also waits for the triggers to overlap no enemy, so it can come later than
          // disabledFrames.
          if (!triggers.IsTouchingLayers(layerMask)) {
            changeState(false);
          }
        }
      }
    }

    void changeState(bool disable) {
      disabled = disable;
      // Both counters restart so each phase counts from zero.
      disabledFor = 0;
      collidingFor = 0;
      floaters.SetActive(!disable);
      triggers.gameObject.SetActive(disable);
    }
  }
}
