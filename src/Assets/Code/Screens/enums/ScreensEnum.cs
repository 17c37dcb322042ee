/*
 * Identifies each kind of screen, kept by DefaultScreen as its screenType.
 */
namespace Assets.Code.Screens.enums {
  public enum ScreensEnum { About, WorldSelect, CarSelect, MiniGameMemory }
}
