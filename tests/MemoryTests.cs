/*
 * Drives the memory mini game with the host's typed commands, checking both the printed scene and
 * the cards' toggle states. Each test opens the screen by clicking MiniGames and waiting. The
 * helpers then find the cards through the one root that carries a MemoryScreenBinding, so they
 * throw if called before the screen is open. Pairs are found by grouping cards on the name of the
 * car sprite each one holds. This lets a test click a matching or mismatching pair without knowing
 * the shuffle.
 */
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Components;
using Assets.Code.MiniGames;
using Assets.Code.Screens;
using Example;
using UnityEngine;
using Xunit;
using static Assets.Code.Components.TwoStateToggleable;

namespace Game.Tests {
  public class MemoryTests : GameTest {
    /// <summary>
    /// Passing the component itself to Single keeps only the roots where it exists, through Unity's
    /// implicit bool conversion. Single throws when no memory screen is open or when two are.
    /// </summary>
    static MemoryScreenBinding memory => EngineLoop.roots.Select(r => r.GetComponent<MemoryScreenBinding>()).Single(m => m);
    static TwoStateToggleable[] cards => memory.GetComponentsInChildren<TwoStateToggleable>();
    static TwoStateToggleable card(string name) => cards.Single(c => c.name == name);
    /// <summary>The cards' names, a pair for each car they show.</summary>
    static string[][] pairs() => cards.GroupBy(c => c.GetComponentInChildren<CarSprites>(true).name, c => c.name)
      .Select(g => g.ToArray()).ToArray();

    /// <summary>
    /// The 0.1 second wait lets the loading finish; the first test shows that the cover is still up
    /// right after the click.
    /// </summary>
    void open() => run("click MiniGames", "wait 0.1");

    [Fact]
    public void theTileShowsTheCoverUntilTheScreenIsOpenWithCarsThatSupportMiniGames() {
      // The first show still sees the loading cover with no cards, and the next show sees the
      // opened screen.
      printedBy(() => Host.click("MiniGames"));
      var loading = run("show");
      Assert.Contains("LoadingCover", loading);
      Assert.DoesNotContain("Card1", loading);
      var opened = run("show");
      Assert.Contains("screen: MiniGameMemory", opened);
      Assert.DoesNotContain("LoadingCover", opened);
      // Every car must appear on exactly two cards.
      Assert.All(pairs(), pair => Assert.Equal(2, pair.Length));
      // Every car shown must come from these four, though not all four have to appear.
      Assert.Subset(new[] { "jeep(Clone)", "tractor(Clone)", "racer(Clone)", "buggy(Clone)" }.ToHashSet(),
        cards.Select(c => c.GetComponentInChildren<CarSprites>(true).name).ToHashSet());
    }

    [Fact]
    public void tooFewCarsForThePairsLogTheErrorAndTheScreenDoesNotOpen() {
      // Replaces the scene's worlds with one group of only two cars, one short of the three Memory
      // asks for.
      start(main => main.set("worlds", new[] {
        ScriptableObject.CreateInstance<CarsGroup>().set("_cars", new[] {
          Cars.car<CarBinding>("Taxi", "Taxi", "taxi"), Cars.car<CarBinding>("Bus", "Bus", "bus")
        })
      }));
      var output = run("click MiniGames", "wait 0.1", "show");
      Assert.Contains("error: Memory needs 3 cars that support mini games, but only 2 do", output);
      Assert.Contains("screen: WorldSelect", output);
      Assert.DoesNotContain("Card1", output);
      Assert.DoesNotContain("LoadingCover", output);
    }

    [Fact]
    public void theScenesEventsShowTryAgainOnAMismatchStarsOnMatchedCardsAndWellDoneAtTheEnd() {
      open();
      var p = pairs();
      // The first cards of two different pairs show different cars, so the second click is a
      // mismatch.
      Assert.Contains("\"Try again\"", run($"click {p[0][0]}", $"click {p[1][0]}", "show"));
      // After one second the mismatch has rolled back, and a fresh click no longer shows the
      // message.
      Assert.DoesNotContain("Try again", run("wait 1", $"click {p[0][0]}", "show"));
      // The card of the first pair is still open from the previous line, so its partner completes
      // it and the second pair follows: four matched cards give four Star lines.
      var output = run($"click {p[0][1]}", $"click {p[1][0]}", $"click {p[1][1]}", "wait 1", "show");
      Assert.Equal(4, output.Split('\n').Count(l => l.Trim() == "Star"));
      Assert.DoesNotContain("Well done!", output);
      Assert.Contains("\"Well done!\"", run($"click {p[2][0]}", $"click {p[2][1]}", "show"));
    }

    [Fact]
    public void shuffledCardsOpenOnClickMatchedStayOpenMismatchedRollBackReplayRestartsAndQuitLeaves() {
      open();
      // Six cards sit at x = 300·i − 1050, which is −750, −450, −150, 150, 450 and 750. Sorting
      // the positions hides the shuffle.
      Assert.Equal(Enumerable.Range(1, 6).Select(i => i * 300f - 1050), cards.Select(c => c.transform.localPosition.x).OrderBy(x => x));
      var p = pairs();
      // The second click on an opening card is ignored, so its partner still matches it.
      run($"click {p[0][0]}", $"click {p[0][0]}", $"click {p[0][1]}", $"click {p[1][0]}", $"click {p[2][0]}");
      // The last click is on a card that mismatches the one before it, and right after the click
      // that card is still turning.
      Assert.Equal(State.AToB, card(p[2][0]).state);
      run("wait 1");
      // After the wait only the first, matched pair stays on side B.
      Assert.Equal(new[] { p[0][0], p[0][1] }, cards.Where(c => c.state == State.B).Select(c => c.name).OrderBy(n => n));
      Assert.Equal(State.A, card(p[1][0]).state);

      // Keeps the old binding to show that Replay builds a new screen instead of resetting the old
      // one.
      var played = memory;
      var output = run("click Replay", "wait 0.1", "show");
      Assert.NotSame(played, memory);
      Assert.All(cards, c => Assert.Equal(State.A, c.state));
      Assert.Contains("screen: MiniGameMemory", output);
      Assert.Contains("Settings", output);
      output = run("click Quit", "wait 0.1", "show");
      Assert.Contains("screen: WorldSelect", output);
      Assert.DoesNotContain("Card1", output);
    }
  }
}
