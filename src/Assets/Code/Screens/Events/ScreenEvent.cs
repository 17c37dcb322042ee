/*
 * Screens hand these to the screen controller, which goes back on a back click or moves to the
 * given screen.
 */
namespace Assets.Code.Screens.Events {
  /// <summary>What a screen asks of the screen controller.</summary>
  public abstract class ScreenEvent {}

  public sealed class ScreenEventBackClicked : ScreenEvent {
    /// <summary>
    /// The back click carries no data, so one shared instance serves every use, and the private
    /// constructor keeps it the only one.
    /// </summary>
    public static readonly ScreenEventBackClicked default_ = new ScreenEventBackClicked();
    ScreenEventBackClicked() {}
  }

  public sealed class ScreenEventChangeToScreen : ScreenEvent {
    public readonly IUsableScreen screen;
    public ScreenEventChangeToScreen(IUsableScreen screen) { this.screen = screen; }
  }
}
