/*
 * Caches the emission modules of its assigned particle systems on Awake and starts them disabled;
 * setEmission then switches emission on every cached system together.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class RCTurboParticles : MonoBehaviour, IMB_Awake {
    [SerializeField] private ParticleSystem[] particles;
    private ParticleSystem.EmissionModule[] emissions;

    public void Awake() {
      emissions = particles.map(p => p.emission);
      setEmission(false);
    }

    public void setEmission(bool enabled) {
      for (var i = 0; i < emissions.Length; i++) {
        emissions[i].enabled = enabled;
      }
    }
  }
}
