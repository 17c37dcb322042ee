using com.beltelor.LORVARELLib.Data;

namespace Assets.Code {
  /// <summary>The player's settings, kept in the player prefs.</summary>
  public static class Settings {
    public static readonly PrefVal<bool>
      accelerometerControls = PrefVal.player.boolean("settings.accelerometerControls", false),
      userAllowsDataCollection = PrefVal.player.boolean("settings.userAllowsDataCollection", true),
      localNotificationsEnabled = PrefVal.player.boolean("settings.localNotificationsEnabled", true),
      musicEnabled = PrefVal.player.boolean("settings.musicEnabled", true);
  }

  /// <summary>Whether the game may collect data at all; the start decides it.</summary>
  public sealed class DataCollectionAllowed {
    public readonly bool value;

    public DataCollectionAllowed(bool value) { this.value = value; }
  }
}
