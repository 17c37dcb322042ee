namespace Code.Screens.Forwarded {
  /// <summary>Only named in signatures: the car unlocks are not in the files.</summary>
  public class CarUnlocksController {}
}
