using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace Assets.modules.module_sounds {
  public static class AudioSettings {
    public static readonly PrefVal<bool> soundsEnabled = PrefVal.player.boolean("settings.soundsEnabled", true);
  }

  /// <summary>A sound asset: its clip, played while sounds are enabled.</summary>
  public class SoundInfo : ScriptableObject {
    [SerializeField] AudioClip clip;

    public void play() {
      if (AudioSettings.soundsEnabled.value) AudioSource.PlayClipAtPoint(clip, Vector3.zero);
    }
  }
}
