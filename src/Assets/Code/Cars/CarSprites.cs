using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car's sprites: a prefab kept under Resources "CarSprites/&lt;uniqueIdentifier&gt;", with how
  /// its icon sits in a display.
  /// </summary>
  public class CarSprites : MonoBehaviour {
    [SerializeField] Vector2 _iconOffset;
    [SerializeField] float _iconScaleFactor = 1;

    public Vector2 iconOffset => _iconOffset;
    public float iconScaleFactor => _iconScaleFactor;

    /// <summary>Places this instance in its parent as a display of scale 1 does.</summary>
    public void applyIconOffsetAndScale() {
      transform.localPosition = (Vector3) iconOffset * iconScaleFactor;
      transform.localScale = Vector3.one * iconScaleFactor;
    }
  }
}
