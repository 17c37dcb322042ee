using com.beltelor.LORVARELLib.Components;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Dialog {
  /// <summary>A window shown above the screens.</summary>
  public abstract class FloatingWindow : MonoBehaviour {
    public static readonly Vector2 DEFAULT_SIZE = new Vector2(950, 500);
  }

  /// <summary>The dialog prefab: a title, a text, a close button and the answer buttons (each with a label).</summary>
  public class ModalDialog : FloatingWindow {
    public enum ButtonColor { ORANGE, GREEN }

    [SerializeField, NotNull] public Text title, text;
    [SerializeField, NotNull] public UIClickForwarder close;
    [SerializeField, NotNull] public UIClickForwarder[] buttons;
  }
}
