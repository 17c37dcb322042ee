/*
 * Holds a list of car bindings as a Unity asset, created from the Game menu and exposed as an
 * enumerable rather than as the array.
 */
using System.Collections.Generic;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.validations;

namespace Assets.Code.Cars {
  [CreateAssetMenu(menuName = "Game/Cars Group")]
  [AdvancedInspector(true)]
  public class CarsGroup: ScriptableObject {
    [NotNull, NonEmpty, SerializeField] CarBinding[] _cars;
    public IEnumerable<CarBinding> cars => _cars;
  }
}
