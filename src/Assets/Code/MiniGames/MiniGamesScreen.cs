using System.Collections.Immutable;
using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.MiniGames {
  public static class MiniGamesScreen {
    public enum MiniGameType { Memory }

    /// <summary>Why the game cannot be played with these cars, if it cannot: each pair needs its own car.</summary>
    public static Option<ErrorMsg> validate(
      MiniGameType type, NonEmpty<ImmutableList<CarBinding>> cars, int pairCount
    ) =>
      cars.a.Count < pairCount
      ? new ErrorMsg($"{type} needs {pairCount} cars that support mini games, but only {cars.a.Count} do").some()
      : F.none_;
  }
}
