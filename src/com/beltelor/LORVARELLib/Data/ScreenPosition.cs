using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
    /// <summary>A point on the screen, in pixels from its bottom left corner.</summary>
    public readonly record struct ScreenPosition(Vector2 position);
}
