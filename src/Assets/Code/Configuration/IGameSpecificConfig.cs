namespace Assets.Code.Configuration {
  /// <summary>Only named in signatures: the game versions' configuration is not in the files.</summary>
  public interface IGameSpecificConfig {}
}
