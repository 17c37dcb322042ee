using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// A world: its cars (a CarsGroup asset, whose name identifies the world) and the stars earned
  /// in it, kept in the player prefs.
  /// </summary>
  public class WorldModel {
    public readonly NonEmpty<ImmutableArray<CarsSkinModel>> carsSkinModels;
    public readonly IRxVal<int> totalStars;

    public WorldModel(CarsGroup cars) {
      carsSkinModels = cars.cars.Select(CarsSkinModel.a).ToImmutableArray().toNonEmpty().get;
      totalStars = PrefVal.player.integer($"world-stars|{cars.name}", 0);
    }

    /// <summary>Unlocked once its skin is, or once the world's stars reach the car's unlockStars.</summary>
    public bool isCarUnlocked(AdvancedCarBinding car) =>
      CarsSkinModel.a(car).isUnlocked.value || totalStars.value >= car.unlockStars;
  }
}
