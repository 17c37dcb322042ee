using System;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>A car with stats to compare in the car select screen and the stars that unlock it.</summary>
  public class AdvancedCarBinding : CarBinding {
    [SerializeField] int _unlockStars;
    [SerializeField] CarAdvancedStats _stats;

    public int unlockStars => _unlockStars;
    public CarAdvancedStats stats => _stats;
  }

  [Serializable]
  public class CarAdvancedStats {
    public float acceleration, maxSpeed, tilt, wheelsFriction;
    /// <summary>The image of the car's button in the car select screen.</summary>
    public Sprite buttonImage;
  }
}
