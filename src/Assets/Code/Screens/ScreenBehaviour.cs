using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>A screen's view in the scene; its nested Init makes the usable screen of it.</summary>
  public abstract class ScreenBehaviour : MonoBehaviour {}

  public interface IScreen {
    GameObject gameObject { get; }
  }

  public interface IUsableScreen : IScreen {
    ScreensEnum screenType { get; }
    /// <summary>The scene loaded for this screen, unloaded when the screen is left for good.</summary>
    Option<IScreenAssociatedScene> associatedScene { get; }
    /// <summary>Whether the menu background shows behind this screen.</summary>
    bool useBackground { get; }
    void onEnter();
    void disable();
  }

  public interface IScreenAssociatedScene {
    void unload();
  }

  /// <summary>A screen that shows its object while it is entered and hides it when disabled.</summary>
  public abstract class DefaultScreen : IUsableScreen {
    public ScreensEnum screenType { get; }

    protected DefaultScreen(ScreensEnum screenType) { this.screenType = screenType; }

    public abstract GameObject gameObject { get; }
    public virtual Option<IScreenAssociatedScene> associatedScene => F.none_;
    public virtual bool useBackground => true;
    public virtual void onEnter() => gameObject.SetActive(true);
    public virtual void disable() => gameObject.SetActive(false);
  }
}
