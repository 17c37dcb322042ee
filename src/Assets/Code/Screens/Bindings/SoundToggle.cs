/*
 * Flips the sound-effects setting on each click and reflects the setting onto the toggle.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;
using Assets.modules.module_sounds;
using UnityEngine;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;

namespace Assets.Code.Screens.Bindings {
  public class SoundToggle : ToggleBinding, IMB_Start {
    [SerializeField] SoundInfo clickSound;

    public void Start() {
      uiClick.subscribe(gameObject, _ => {
        AudioSettings.soundsEnabled.value = !AudioSettings.soundsEnabled.value;
        // Plays after flipping the setting; the check lets the serialized sound be left
        // unassigned.
        if (clickSound) clickSound.play();
      });
      AudioSettings.soundsEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
