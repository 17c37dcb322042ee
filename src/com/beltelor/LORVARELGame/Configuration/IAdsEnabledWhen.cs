namespace com.beltelor.LORVARELGame.Configuration {
    /// <summary>
    /// When the game shows ads; each option in <see cref="AdsEnabledWhen"/> is its own type.
    /// </summary>
    public interface IAdsEnabledWhen {}
}
