/*
 * Flips the music setting on each click; the toggle's look follows only the setting's
 * subscription, not the click itself.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  public class MusicToggle : ToggleBinding, IMB_Start {
    public void Start() {
      uiClick.subscribe(gameObject, _ => Settings.musicEnabled.value = !Settings.musicEnabled.value);
      Settings.musicEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
