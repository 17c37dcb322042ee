using System;
using UnityEngine;

namespace Example {
  /// <summary>
  /// Starts the game as the Unity player would: player prefs in a file beside it, the main scene,
  /// then one typed line at a time.
  /// </summary>
  static class Program {
    static void Main() {
      PlayerPrefs.filePath = "player.prefs";
      var host = new Host(MainScene.build());
      Console.WriteLine("Lines: show, click NAME, swipe left|right, wait SECONDS, resize W H, console, console N, quit");
      string line;
      while ((line = Console.ReadLine()) != null && host.execute(line)) {}
    }
  }
}
