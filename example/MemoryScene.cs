/*
 * Registers a builder for the memory mini-game's scene under NAME. The builder makes an inactive
 * canvas holding two hidden labels, a row of six cards and the Replay and Quit buttons. It then
 * hands these to a MemoryScreenBinding as three card pairs, two buttons and event lists, and
 * activates the canvas last.
 */
using System.Linq;
using Assets.Code.Components;
using Assets.Code.MiniGames;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.Unity;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Editor;

namespace Example {
  /// <summary>
  /// The memory mini-game's scene: six cards (Card1..Card6, three pairs), Replay and Quit, and a
  /// "Well done!" banner that all pairs matched shows. A mismatch shows "Try again" until the next
  /// card opens; a matched card shows its Star.
  /// </summary>
  public static class MemoryScene {
    /// <summary>
    /// MainScene refers to the scene by this same name.
    /// </summary>
    public const string NAME = "Memory";

    public static void register() => SceneManager.registerScene(NAME, build);

    static void build() {
      var root = ui(NAME, null, typeof(Canvas));
      root.SetActive(false);
      var tryAgain = label("TryAgain", "Try again", root.transform);
      var wellDone = label("WellDone", "Well done!", root.transform);
      var table = ui("Cards", root.transform).transform;
      // Builds Card1 to Card6 in order.
      var cards = Enumerable.Range(1, 6).Select(i => card(i, table)).ToArray();
      // Pair i takes cards 2i and 2i+1, so pair 0 is Card1 and Card2, and pair 2 is Card5 and
      // Card6.
      root.AddComponent<MemoryScreenBinding>()
        .set("_parts", Enumerable.Range(0, 3).Select(i => new MemoryCardPair { firstPart = cards[i * 2], secondPart = cards[i * 2 + 1] }).ToArray())
        .set("replayButton", button("Replay", root.transform))
        .set("quitButton", button("Quit", root.transform))
        .set("onAnyCardOpened", new CodeEvent[] { new SetActiveEvent { target = tryAgain, active = false } })
        .set("onAnyCardMismatched", new CodeEvent[] { new SetActiveEvent { target = tryAgain } })
        .set("allMatchedCorrectly", new CodeEvent[] { new SetActiveEvent { target = wellDone } });
      root.SetActive(true);
    }

    static MemoryCard card(int i, Transform parent) {
      var go = ui($"Card{i}", parent, typeof(Image));
      // The x position is i*300-1050, so Card1 sits at -750 and Card6 at 750, 300 apart around 0,
      // and Host.show lists them in that order.
      go.transform.localPosition = new Vector3(i * 300 - 1050, 0);
      var closed = ui("Closed", go.transform, typeof(Image));
      // The Open face and the Star start hidden, and Closed starts shown; the toggle flips between
      // Closed as its A face and Open as its B face.
      var open = ui("Open", go.transform, typeof(Image));
      open.SetActive(false);
      var star = ui("Star", go.transform, typeof(Image));
      star.SetActive(false);
      // The car goes under the Open face, so it is hidden whenever that face is inactive.
      return new MemoryCard {
        toggleable = go.AddComponent<TwoStateToggleable>().set("aFace", closed).set("bFace", open),
        spawnCarInto = ui("Car", open.transform).transform,
        onMatched = new CodeEvent[] { new SetActiveEvent { target = star } }
      };
    }

    static UIClickForwarder button(string name, Transform parent) =>
      ui(name, parent, typeof(Image), typeof(UIClickForwarder)).GetComponent<UIClickForwarder>();

    static GameObject label(string name, string text, Transform parent) {
      var go = ui(name, parent, typeof(Text));
      go.GetComponent<Text>().text = text;
      // Both labels start hidden; the binding's events show and hide them.
      go.SetActive(false);
      return go;
    }
  }
}
