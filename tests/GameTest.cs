using System;
using System.IO;
using Assets.Code.Init;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
  /// <summary>
  /// Starts the game as the example does, with its own prefs file, and reads what it prints.
  /// </summary>
  public abstract class GameTest : IDisposable {
    readonly TextWriter previousOut = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefsFile = Path.GetTempFileName();
    protected Host host;

    protected GameTest() {
      Console.SetOut(output);
      start();
    }

    /// <summary>
    /// Starts the game again, its scene changed by edit as the editor would; what it stored in its
    /// prefs is kept.
    /// </summary>
    protected void start(Action<MainController> edit = null) {
      EngineLoop.reset();
      PlayerPrefs.filePath = prefsFile;
      var main = MainScene.build();
      edit?.Invoke(main);
      host = new Host(main);
    }

    /// <summary>Types the lines and returns what the game printed meanwhile.</summary>
    protected string run(params string[] lines) => printedBy(() => { foreach (var line in lines) host.execute(line); });

    /// <summary>Runs the game's code directly and returns what it printed meanwhile.</summary>
    protected string printedBy(Action act) {
      output.GetStringBuilder().Clear();
      act();
      return output.ToString();
    }

    public void Dispose() {
      EngineLoop.reset();
      Console.SetOut(previousOut);
      File.Delete(prefsFile);
    }
  }
}
