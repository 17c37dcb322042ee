/*
 * Checks the settings toggles, the About screen and the data collection opt-out by reading printed
 * scene text. A toggle's On or Off is read from the line after its clickable name. This lets the
 * tests compare before and after a click without knowing the start values. The prefs file survives
 * start(), so a restart shows whether a setting was stored.
 */
using System.Text.RegularExpressions;
using Assets.Code;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class SettingsTests : GameTest {
    /// <summary>The view a toggle shows in the shown text: On or Off ("" when it is not shown).</summary>
    static string view(string shown, string toggle) =>
      Regex.Match(shown, toggle + @" \[click\]\r?\n\s+(On|Off)").Groups[1].Value;

    /// <summary>
    /// Anything other than On, including the empty result for a hidden toggle, maps to On.
    /// </summary>
    static string flipped(string view) => view == "On" ? "Off" : "On";

    [Fact]
    public void togglesFlipAndStoreTheirSettingsAndTheAccelerometerPairActsAsRadioButtons() {
      var before = run("show");
      var output = run("click Music", "click Sound", "click Notifications", "show");
      foreach (var toggle in new[] { "Music", "Sound", "Notifications" })
        Assert.Equal(flipped(view(before, toggle)), view(output, toggle));
      // The click sound is heard only when the click turns sounds on.
      Assert.Equal(view(output, "Sound") == "On", output.Contains("sound: click"));
      // A second click reverses the first, so the click sound is heard only when sounds were Off
      // after the first flip.
      Assert.Equal(view(output, "Sound") == "Off", run("click Sound").Contains("sound: click"));

      // Clicking AccelerometerOn twice leaves it On, so the pair acts as radio buttons and not as
      // a flip.
      output = run("click AccelerometerOn", "click AccelerometerOn", "show");
      Assert.Equal(("On", "Off"), (view(output, "AccelerometerOn"), view(output, "AccelerometerOff")));
      output = run("click AccelerometerOff", "show");
      Assert.Equal(("Off", "On"), (view(output, "AccelerometerOn"), view(output, "AccelerometerOff")));

      // Restarting reads the same prefs file, so Music keeps its state; it is stored as 1 for On
      // and 0 for Off.
      start();
      Assert.Equal(view(output, "Music"), view(run("show"), "Music"));
      Assert.Equal(view(output, "Music") == "On" ? 1 : 0, PlayerPrefs.GetInt("settings.musicEnabled"));
    }

    [Fact]
    public void aboutOpensTheLegalLinksAndClosesBack() {
      Assert.DoesNotContain("AboutScreen", run("show"));
      Assert.Contains("screen: About", run("click About", "show"));
      Assert.Contains("open url: https://example.com/privacy-policy", run("click PrivacyPolicy"));
      Assert.Contains("open url: https://example.com/terms-of-use", run("click Terms"));
      var output = run("click AboutClose", "show");
      Assert.DoesNotContain("AboutScreen", output);
      Assert.Contains("screen: WorldSelect", output);
    }

    [Fact]
    public void turningDataCollectionOffAsksFirstAndTheToggleShowsOnlyWhenAllowed() {
      // Set before start() so that the rebuilt scene begins with data collection allowed.
      Settings.userAllowsDataCollection.value = true;
      start();
      var output = run("click About", "click DataCollection", "show");
      // The toggle stays On while the confirmation dialog is open.
      Assert.Contains("opt-out of data collection?", output);
      Assert.Equal("On", view(output, "DataCollection"));
      output = run("click DialogCancel", "show");
      Assert.DoesNotContain("Dialog(Clone)", output);
      Assert.Equal("On", view(output, "DataCollection"));

      // Confirming turns the toggle Off and opens a second dialog whose OK button is labelled
      // Close.
      output = run("click DataCollection", "click DialogOk", "show");
      Assert.Equal("Off", view(output, "DataCollection"));
      Assert.False(Settings.userAllowsDataCollection.value);
      Assert.Matches("(?s)Opt-out successful.*\\s+DialogOk \\[click\\]\\s+Label \"Close\"", output);
      // Turning the toggle back on opens no dialog.
      output = run("click DialogOk", "click DataCollection", "show");
      Assert.DoesNotContain("Dialog(Clone)", output);
      Assert.Equal("On", view(output, "DataCollection"));

      var about = host.main.GetComponentInChildren<AboutScreen>(true);
      // Running Init again with DataCollectionAllowed(false) and a dialog factory that yields null
      // rebinds the About screen, which then hides the toggle.
      new AboutScreen.Init(about, new Subject<ScreenEvent>(), new DataCollectionAllowed(false), F.lazy<DialogFactory>(() => null));
      Assert.DoesNotContain("DataCollection", run("show"));
    }
  }
}
