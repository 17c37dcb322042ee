namespace Assets.Code.Screens.Unlock {
  /// <summary>A screen with a button that buys the whole game (the purchases are not in the files).</summary>
  public interface IHasBuyWholeGameButton {}
}
