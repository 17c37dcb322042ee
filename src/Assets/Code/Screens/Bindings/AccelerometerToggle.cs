/*
 * Binds a toggle to one accelerometer setting value; clicking selects that value.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  public class AccelerometerToggle : ToggleBinding, IMB_Start {
    public bool enablesAccelerometer;

    public void Start() {
      uiClick.subscribe(gameObject, _ => Settings.accelerometerControls.value = enablesAccelerometer);
      // XOR with the negation yields b when enablesAccelerometer is true and !b when false.
      Settings.accelerometerControls.subscribe(gameObject, b => setEnabled(b ^ !enablesAccelerometer));
    }
  }
}
