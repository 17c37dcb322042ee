/*
 * Checks the world select screen, its controller scrolling and tile bounce, the car select pager
 * and car unlocking. The tests type commands and match the printed scene text. Each test starts
 * with the empty prefs file from GameTest. The unlock test writes prefs keys and calls start()
 * again so that the rebuilt scene reads them.
 */
using System.Linq;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using Assets.Code.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class WorldsTests : GameTest {
    [Fact]
    public void worldSelectComesFirstWithNumberedWorldsAndAClickOpensThatWorldsCars() {
      var output = run("show");
      Assert.Contains("screen: WorldSelect", output);
      // Each world tile prints its number as a label inside an Inner child, in order.
      Assert.Matches("World1 \\[click\\]\\s+Inner\\s+Number \"1\"\\s+World2 \\[click\\]\\s+Inner\\s+Number \"2\"", output);
      output = run("click World2", "show");
      Assert.Contains("screen: CarSelect", output);
      Assert.Contains("Title \"Buggy\"", output);
    }

    [Fact]
    public void controllerScrollingAndTheTilesBounceAreOnOnlyWhileWorldSelectShows() {
      // The inner element of the MiniGames tile is the part that bounces.
      var bounce = host.main.GetComponentsInChildren<WorldButton>().Single(b => b.name == "MiniGames(Clone)").innerElement;
      // Runs one command and then 0.2 seconds, and samples the bounce scale.
      float scaleAfter(string line) {
        run(line, "wait 0.2");
        return bounce.localScale.x;
      }
      // Two samples taken 0.2 seconds apart differ while the bounce runs.
      Assert.NotEqual(scaleAfter("wait 0"), scaleAfter("wait 0"));
      Assert.Contains("ControllerScrolling", run("show"));
      // Once car select shows, the scale stays still, so both samples match.
      Assert.Equal(scaleAfter("click World1"), scaleAfter("wait 0"));
      Assert.DoesNotContain("ControllerScrolling", run("show"));
      // About covers world select and also turns scrolling off, and closing About turns it on
      // again.
      Assert.DoesNotContain("ControllerScrolling", run("click CarSelectBack", "click About", "show"));
      Assert.Contains("ControllerScrolling", run("click AboutClose", "show"));
      // Scrolling also depends on the content size: at 1000×600 it is off after the wait.
      host.main.GetComponentInChildren<CustomScrollRect>().content.sizeDelta = new Vector2(1000, 600);
      Assert.DoesNotContain("ControllerScrolling", run("wait 0.1", "show"));
    }

    [Fact]
    public void carSelectPagesThroughTheCarsShowsTheirStatsAndPicksOnlyUnlockedOnes() {
      var output = run("click World1", "show");
      Assert.Contains("Title \"Jeep\"", output);
      Assert.DoesNotContain("Prev", output);
      Assert.Contains("Next [click]", output);
      Assert.Contains("MaxSpeed value=0.49", output);
      Assert.Contains("Tilt value=0.55", output);
      // The two swipes end on Tractor, where Prev has become clickable.
      output = run("swipe right", "swipe left", "show");
      Assert.Contains("Title \"Tractor\"", output);
      Assert.Contains("Prev [click]", output);
      Assert.Contains("Grip value=1", output);

      // Racer is locked: it shows its stars need of 0/10 and has neither Play nor Next.
      output = run("click Next", "swipe left", "show");
      Assert.Contains("Title \"Racer\"", output);
      Assert.Contains("Stars \"0/10\"", output);
      Assert.DoesNotContain("Play", output);
      Assert.DoesNotContain("Next", output);
      // Clicking Center on a locked car selects nothing.
      Assert.DoesNotContain("selected car", run("click Center"));
      Assert.Contains("selected car: Tractor", run("swipe right", "click Play"));
      Assert.Equal("Tractor", host.main.screens.selectedCar.value.get.prefab.title);

      Assert.Contains("screen: WorldSelect", run("click CarSelectBack", "show"));
      // Leaving car select destroys that screen; not even an inactive copy is left.
      Assert.Empty(host.main.GetComponentsInChildren<CarSelectScreenBase>(true));
    }

    [Fact]
    public void aCarUnlocksWithItsSkinOrOnceTheWorldsStarsReachItsNeed() {
      // Nine stars in Meadow fall one short of Racer's need of 10.
      PlayerPrefs.SetInt("world-stars|Meadow", 9);
      start();
      Assert.Contains("Stars \"9/10\"", run("click World1", "click Next", "click Next", "show"));
      PlayerPrefs.SetInt("world-stars|Meadow", 10);
      // Ten stars unlock Racer by its need, and the monster key unlocks Monster truck; unlocked
      // cars show no Stars.
      PlayerPrefs.SetInt("car-permanent|monster", 1);
      start();
      var output = run("click World1", "click Next", "click Next", "show", "click CarSelectBack", "click World2", "click Next", "show");
      Assert.DoesNotContain("Stars", output);
      Assert.Contains("Title \"Racer\"", output);
      Assert.Contains("Title \"Monster truck\"", output);
      // Splitting on the button text and subtracting one counts the Play buttons: one for each
      // unlocked car shown.
      Assert.Equal(2, output.Split("Play [click]").Length - 1);
    }
  }
}
