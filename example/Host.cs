/*
 * Host turns each typed line into one action on the running scene. It splits off the first word to
 * pick the action and passes the rest on, then steps the engine by one frame. Both printing and
 * clicking walk every engine root's hierarchy: show prints the active screens and a tree of the
 * objects that are visible, and click finds a named clickable object whose ancestors are all
 * visible. swipe plays a whole drag on the first swipe area it finds.
 */
using System;
using System.Globalization;
using System.Linq;
using Assets.Code.Init;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Components.Swiping;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example {
  /// <summary>
  /// The engine's input and output: each typed line becomes a click, a wait or a look at the screen,
  /// and a frame runs after it.
  /// </summary>
  public class Host {
    /// <summary>
    /// One thirtieth of a second, about 0.0333; the same step is used at start and after each line.
    /// </summary>
    public const float FRAME = 1 / 30f;
    public readonly MainController main;

    public Host(MainController main) {
      this.main = main;
      EngineLoop.step(FRAME);
    }

    /// <summary>False once the line asks to quit.</summary>
    public bool execute(string line) {
      // RemoveEmptyEntries makes a blank line an empty array, so FirstOrDefault gives null and
      // only a frame runs; "click  Play" still yields rest "Play", and inner runs of spaces
      // collapse to one.
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      var rest = string.Join(" ", words.Skip(1));
      switch (words.FirstOrDefault()) {
        case null: break;
        case "quit": return false;
        case "show": show(); break;
        case "click": click(rest); break;
        case "wait": EngineLoop.run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
        // "resize 1280 720" reads words[1] and words[2] directly; any further words are ignored.
        case "resize": resize(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
        // A swipe in any other direction fails the guard and falls through to the unknown-line
        // message.
        case "swipe" when rest == "left" || rest == "right": swipe(rest == "left" ? -200 : 200); break;
        case "console" when rest == "": Console.Write(DConsole.instance.show()); break;
        case "console": Console.WriteLine(DConsole.instance.run(int.Parse(rest))); break;
        default: Console.WriteLine($"unknown line: {line}"); break;
      }
      // Every line except quit gets a frame, unknown and empty ones too.
      EngineLoop.step(FRAME);
      return true;
    }

    void show() {
      foreach (var screen in main.screens.sc.active.value) Console.WriteLine($"screen: {screen.screenType}");
      foreach (var root in EngineLoop.roots) show(root.transform, 0);
    }

    /// <summary>The window's new size: the main canvas takes it.</summary>
    void resize(float width, float height) =>
      ((RectTransform) main.GetComponentInChildren<Canvas>().transform).sizeDelta = new Vector2(width, height);

    /// <summary>
    /// Returning here skips the whole subtree, so anything under a hidden or zero-scaled object is
    /// never printed.
    /// </summary>
    static void show(Transform t, int depth) {
      if (!t.gameObject.activeSelf || t.localScale == Vector3.zero) return;
      var go = t.gameObject;
      var text = go.GetComponent<Text>();
      var raw = go.GetComponent<RawImage>();
      var image = go.GetComponent<Image>();
      var slider = go.GetComponent<Slider>();
      // Each line is indented two spaces per depth; a clickable "Play" with scale 0.5 at depth 1
      // prints as "  Play [click] scale=0.5", and only the x scale is shown.
      Console.WriteLine(
        new string(' ', depth * 2) + go.name
        + (go.GetComponent<IPointerClickHandler>() != null ? " [click]" : "")
        + (text ? $" \"{text.text}\"" : "")
        + (t.localScale != Vector3.one ? $" scale={t.localScale.x.ToString("0.##", CultureInfo.InvariantCulture)}" : "")
        + (raw && raw.texture ? $" image={raw.texture.name}" : "")
        + (image && image.sprite ? $" image={image.sprite.name}" : "")
        + (slider ? $" value={slider.value.ToString("0.##", CultureInfo.InvariantCulture)}" : "")
      );
      // Left to right, as they are seen.
      foreach (var child in Enumerable.Range(0, t.childCount).Select(t.GetChild).OrderBy(c => c.localPosition.x)) show(child, depth + 1);
    }

    /// <summary>A finger dragged sideways by dx pixels over the first visible swipe area.</summary>
    static void swipe(float dx) {
      // Takes the first match in root order, then hierarchy order; unlike click, scale is not
      // checked.
      var target = EngineLoop.roots.SelectMany(r => r.GetComponentsInChildren<SwipeMonoBehaviour>()).FirstOrDefault();
      if (target == null) {
        Console.WriteLine("nothing to swipe");
        return;
      }
      // The same event object carries begin, drag and end: it starts at position zero and then
      // moves to (dx, 0), so the drag covers exactly dx.
      var drag = new PointerEventData(EventSystem.current);
      target.OnBeginDrag(drag);
      drag.position = new Vector2(dx, 0);
      target.OnDrag(drag);
      target.OnEndDrag(drag);
    }

    /// <summary>Nothing on the way to the root is scaled to nothing.</summary>
    static bool seen(Transform t) => t == null || t.localScale != Vector3.zero && seen(t.parent);

    public static void click(string name) {
      // GetComponentsInChildren leaves out inactive objects; the "(Clone)" form matches copies
      // made by Instantiate.
      var target = EngineLoop.roots
        .SelectMany(r => r.GetComponentsInChildren<IPointerClickHandler>())
        .Select(h => ((Component) h).gameObject)
        .FirstOrDefault(go => (go.name == name || go.name == name + "(Clone)") && seen(go.transform));
      if (target == null) {
        Console.WriteLine($"nothing to click named {name}");
        return;
      }
      // Every click handler on the chosen object runs, each with its own fresh event data.
      foreach (var handler in target.GetComponents<IPointerClickHandler>())
        handler.OnPointerClick(new PointerEventData(EventSystem.current));
    }
  }
}
