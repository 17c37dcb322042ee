/*
 * Flips the local-notifications setting on each click and mirrors the setting's changes onto the
 * toggle, which never sets its own state directly.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Bindings {
  class LocalNotificationsToggle : ToggleBinding, IMB_Start {
    public void Start() {
      uiClick.subscribe(gameObject, _ => Settings.localNotificationsEnabled.value = !Settings.localNotificationsEnabled.value);
      Settings.localNotificationsEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
