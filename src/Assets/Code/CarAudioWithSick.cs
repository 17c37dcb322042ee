/*
 * Switches the car's looping clip to a sick clip while the car's materialChanged flag is set, and
 * back to the normal clip when it clears. previousState holds last frame's flag, so the got-sick
 * or heal sound plays only on the frame the flag changes. While sick, the volume is fixed rather
 * than recalculated.
 */
using Assets.modules.module_sounds;
using UnityEngine;
using UnityEngine.Audio;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;

namespace Assets.Code
{
    public class CarAudioWithSick : CarAudio
    {
        public AudioClip sickAudio;
        public SoundInfo healSound;
        public SoundInfo gotSickSound;

        public float sickVolume = 1f;

        private bool previousState;
        
        public override void Update()
        {
            if (car == null)
                return;
            
            if (car.materialChanged)
            {
                // Only on the first sick frame; pitch is reset to 1 so the sick clip plays
                // unaltered.
                if (!previousState)
                {
                    audio.pitch = 1;
                    changeClipAndPlaySound(sickAudio, gotSickSound);
                }
                audio.volume = sickVolume * volumeMultiplier;
            }
            else
            {
                if(previousState) changeClipAndPlaySound(audioClip, healSound);
                recalculateVolume();
            }

            // Stored after both branches so the next frame can detect a change.
            previousState = car.materialChanged;
        }

        private void changeClipAndPlaySound(AudioClip audioClip, SoundInfo sound)
        {
            changeAudioClip(audioClip, true);
            // The one-shot sound is skipped when sounds are disabled, but the clip is still
            // swapped.
            if (AudioSettings.soundsEnabled.value) sound.playIfSet(mixerGroup:null);
        }
    }
}
